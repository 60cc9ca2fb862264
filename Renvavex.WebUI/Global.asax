<%@ Application Codebehind="Global.asax.cs" Inherits="Renvavex.WebUI.MvcApplication" Language="C#" %>
