// AjaxFactory 的客户端脚本：把 [TheAjaxMethod] 方法的调用以 POST 发回当前页面
function SOLSALIX_CallbackServerFunction(funname, pars, asyn, callbackfun) {
    var rs = null;
    var url = window.location.href;
    url += (url.indexOf('?') > -1 ? '&' : '?') + 'temp=' + new Date().getTime();
    var content = 'SOLSALIX_AJAXCALLBACK=CallbackServerFunction&FunctionName=' + encodeURIComponent(funname);
    if (pars != null && pars != '') content += '&Parameters=' + encodeURIComponent(pars);
    var xmlHttp = new XMLHttpRequest();
    xmlHttp.onreadystatechange = function () {
        if (xmlHttp.readyState == 4 && xmlHttp.status == 200) {
            rs = unescape(xmlHttp.responseText);
            try { rs = eval('(' + rs + ')'); } catch (ex) { }
            if (callbackfun != null) callbackfun(rs);
        }
    };
    xmlHttp.open('POST', url, asyn);
    xmlHttp.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
    xmlHttp.send(content);
    return rs;
}
