/*
 * Page code-behind whose Page_Load handler is empty, so loading runs no code here.
 */
using Microsoft.AspNet.Identity;
using Re3ayaApp.Models;
using System;

namespace Re3ayaApp.Forms
{
    public partial class HospitalBedStateManagement : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            
        }
    }
}
