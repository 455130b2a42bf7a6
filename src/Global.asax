<%@ Application Codebehind="Global.asax.cs" Inherits="Re3ayaApp.Global" Language="C#" %>
