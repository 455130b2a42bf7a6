<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="ucChangeVentilator.ascx.cs" Inherits="Re3ayaApp.Forms.us.ucChangeVentilator" %>
<div id="ucChangeVentilatorBody" style="display:none">
    <div id="cvNeed"></div>
    <div id="cvVentilator" style="margin-top:8px"></div>
    <div style="margin-top:8px"><span id="cvSave"></span> <span id="cvChange"></span></div>
</div>
<%: Scripts.Render("~/App/Js/ChangeVentilator") %>
