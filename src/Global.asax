<%@ Application Codebehind="Global.asax.cs" Inherits="SelreNor.WebAPI.WebApiApplication" Language="C#" %>
