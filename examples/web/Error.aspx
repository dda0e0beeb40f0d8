<%@ Page Language="C#" %>
<html><body><p>An error occurred; it has been written to the error log.</p></body></html>
