<%@ Application Inherits="WEBDotNETApp.Global" Language="C#" %>
