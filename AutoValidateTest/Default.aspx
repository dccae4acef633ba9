<%@ Page Language="C#" AutoEventWireup="true" Inherits="AutoValidateTest._Default" %>
<%@ Register Assembly="AutoValidate" Namespace="AutoValidate" TagPrefix="av" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>AutoValidate</title>
    <script type="text/javascript" src="node_modules/jquery/dist/jquery.min.js"></script>
</head>
<body>
    <form id="form1" runat="server">
        <av:FormValidate ID="formValidate" runat="server">
            <asp:TextBox ID="tbName" runat="server" Validate="required" InvalidateDesc="请输入用户名" />
            <asp:TextBox ID="tbPwd" runat="server" Validate="required" InvalidateDesc="请输入密码" />
            <asp:Button ID="btnSubmit" runat="server" Text="提交" OnClick="btnSubmitClick" />
        </av:FormValidate>
        <av:FormValidate ID="secondValidate" runat="server">
            <asp:TextBox ID="TextBox1" runat="server" Validate="required" />
            <asp:Button ID="btnSecond" runat="server" Text="提交" OnClick="secondClick" />
        </av:FormValidate>
    </form>
</body>
</html>
