<%@ Page Language="C#" AutoEventWireup="true" Inherits="Obnevio.WebAccess.TrusteeIcon" %>
