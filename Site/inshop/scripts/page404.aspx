<%@ Page Language="C#" %>
<script runat="server">
void Page_Load(object sender, EventArgs e)
{
	Response.StatusCode = 404;
	Response.StatusDescription = "Not Found";
}
</script>
<html><head><title>404 Not Found</title></head><body><h1>404 Not Found</h1></body></html>
