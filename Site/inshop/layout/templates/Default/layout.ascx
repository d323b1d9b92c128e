<%@ Control Language="C#" %>
<!DOCTYPE html>
<html>
<head runat="server"><title></title></head>
<body>
<shop:IncludeTemplate runat="server" TemplatePath="main" TemplatePosition="MAINBAR" />
</body>
</html>
