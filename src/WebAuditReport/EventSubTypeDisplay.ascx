<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAuditReport.EventSubTypeDisplay" %>
