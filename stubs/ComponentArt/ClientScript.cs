// Stand-in for the outside UI library ComponentArt.Web.UI (a rendering library replaced with plain
// HTML, no look): the small browser script shared by the controls, and a JSON writer.
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using System.Web;
using System.Web.UI;

namespace ComponentArt.Web.UI
{
    /// <summary>
    /// Writes the page's script once per request. Controls mark themselves with
    /// data-ca="grid|cb|dlg|tree"; CA.init(rootOrId) makes window[id] the client object of each
    /// such element (also run after every callback), CA.fire(name, sender, args) calls a handler
    /// given by name ("f" or "obj.m").
    /// Elements with data-ct="templateId" get the template text from the nearest data-tpls map with
    /// each "## expr ##" replaced by expr evaluated with Parent (the control's client object) and
    /// DataItem (the row of the closest tr, from its data-row JSON; for a heading cell the column;
    /// in a tree the node of the closest li, from its data-id and data-t).
    /// </summary>
    internal static class ClientScript
    {
        private const string ItemKey = "ComponentArt.Web.UI.ClientScript";

        private const string Runtime = @"<script type=""text/javascript"">(function(){if(window.CA)return;var F={};
function ev(e,P,D){var f=F[e]||(F[e]=new Function('Parent','DataItem','return ('+e+');'));return f(P,D);}
function fill(t,P,D){return String(t).replace(/##([\s\S]*?)##/g,function(m,e){try{var v=ev(e,P,D);return v==null?'':v;}catch(x){return '';}});}
function val(v){var m=typeof v=='string'&&/^\/Date\((\d+),(\d+),(\d+),(\d+),(\d+),(\d+)\)\/$/.exec(v);return m?new Date(m[1],m[2]-1,m[3],m[4],m[5],m[6]):v;}
function mem(v){v=val(v);return{Value:v,get_value:function(){return v;},get_text:function(){return v==null?'':v instanceof Date?v.toLocaleString():String(v);}};}
function row(tr){if(!tr)return{};if(!tr._r)tr._r=JSON.parse(tr.getAttribute('data-row')||'{}');return tr._r;}
function fire(h,s,e){if(h)try{return new Function('s','e','return '+h+'(s,e);')(s,e);}catch(x){if(window.console)console.error(x);}}
function req(m,u,b,f){var x=new XMLHttpRequest();x.open(m,u);if(b!=null)x.setRequestHeader('Content-Type','application/x-www-form-urlencoded');
x.onload=function(){if(x.status==200)f(x.responseText);else if(window.console)console.error('callback failed: '+x.status);};x.send(b);}
function here(){return location.href.replace(/#.*/,'');}
function node(li){return li&&{get_text:function(){return li.getAttribute('data-t');},get_id:function(){return li.getAttribute('data-id');},
get_parentNode:function(){return node(li.parentNode.closest('li[data-id]'));}};}
function draw(r,P){var T=JSON.parse(r.getAttribute('data-tpls')||'{}');[].forEach.call(r.querySelectorAll('[data-ct]'),function(e){
var t=T[e.getAttribute('data-ct')];if(t==null||e.closest('[data-tpls]')!=r)return;var h=e.getAttribute('data-h'),f=e.getAttribute('data-f'),tr=e.closest('tr'),li=e.closest('li[data-id]');
var D=h!=null?{HeadingText:h,DataField:f,get_text:function(){return h;},get_value:function(){return f;},GetMember:function(){return mem(h);}}
:li?node(li):{GetMember:function(n){return mem(row(tr)[n]);}};e.innerHTML=fill(t,P,D);});}
function G(){}
G.prototype={load:function(e){var a=function(n){return +e.getAttribute('data-'+n);};this.el=e;this.uid=e.getAttribute('data-uid');
this.CurrentPageIndex=a('page');this.PageCount=a('pagecount');this.RecordCount=a('records');this.PageSize=a('pagesize');this.cp=e.hasAttribute('data-cp');this.show();},
show:function(){if(this.cp){var s=this.CurrentPageIndex*this.PageSize,n=this.PageSize;[].forEach.call(this.body().rows,function(r,i){r.style.display=i>=s&&i<s+n?'':'none';});}draw(this.el,this);},
body:function(){return this.el.getElementsByTagName('tbody')[0];},
Page:function(n){n=Math.max(0,Math.min(+n,this.PageCount-1));if(!this.cp)return this.go('page',n,n);this.CurrentPageIndex=n;this.show();},
NextPage:function(){if(this.CurrentPageIndex+1<this.PageCount)this.Page(this.CurrentPageIndex+1);},
PreviousPage:function(){if(this.CurrentPageIndex>0)this.Page(this.CurrentPageIndex-1);},
Sort:function(c,d){if(d==null)d=this.sc==c&&!this.sd;this.sc=c;this.sd=d;if(!this.cp)return this.go('sort',c+(d?' DESC':' ASC'),this.CurrentPageIndex);
var b=this.body(),k=d?-1:1,a=[].slice.call(b.rows);a.sort(function(x,y){x=val(row(x)[c]);y=val(row(y)[c]);return x<y?-k:x>y?k:0;});a.forEach(function(r){b.appendChild(r);});this.Page(0);},
go:function(a,g,p){var id=this.el.id,u=here();req('GET',u+(u.indexOf('?')<0?'?':'&')+'cagrid='+encodeURIComponent(this.uid)+'&caaction='+a+'&caarg='+encodeURIComponent(g)+'&capage='+p+'&_='+(+new Date()),null,
function(t){var e=document.getElementById(id);if(e){e.outerHTML=t;init(id);}});}};
function B(){}
B.prototype={load:function(e){this.el=e;this.uid=e.getAttribute('data-uid');this.before=e.getAttribute('data-before');this.after=e.getAttribute('data-after');},
Callback:function(){var me=this,a=[].slice.call(arguments),f=document.forms[0],b=new URLSearchParams(f?new FormData(f):'');b.set('cacallback',this.uid);b.delete('caparam');
a.forEach(function(v){b.append('caparam',v==null?'':String(v));});fire(this.before,this,a);
req('POST',here(),b.toString(),function(t){var e=document.getElementById(me.el.id);if(e){e.innerHTML=t;init(e);}fire(me.after,me,a);});}};
function D(){}
D.prototype={load:function(e){this.el=e;this.os=e.getAttribute('data-show');this.oc=e.getAttribute('data-close');this.IsShowing=e.style.display!='none';},
Show:function(){this.el.style.display='block';this.IsShowing=true;fire(this.os,this);},close:function(){this.el.style.display='none';this.IsShowing=false;fire(this.oc,this);}};
function V(){}
V.prototype={load:function(e){draw(e,this);}};
var K={grid:G,cb:B,dlg:D,tree:V};
function init(x){var r=typeof x=='string'?document.getElementById(x):x;if(!r)return;[r].concat([].slice.call(r.querySelectorAll('[data-ca]'))).forEach(function(e){
var k=K[e.getAttribute('data-ca')],o=window[e.id];if(!k)return;if(!(o instanceof k))o=window[e.id]=new k();o.load(e);});}
window.CA={init:init,fire:fire,hs:function(th){var g=th.closest('[data-ca=grid]'),f=th.getAttribute('data-f');if(g&&f)window[g.id].Sort(f);}};
if(!Date.prototype.localeFormat)Date.prototype.localeFormat=function(f){return f=='d'?this.toLocaleDateString():this.toLocaleString();};
document.addEventListener('DOMContentLoaded',function(){init(document.body);});})();</script>";

        /// <summary>Adds an attribute unless the value is null or empty.</summary>
        public static void Attr(HtmlTextWriter writer, string name, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                writer.AddAttribute(name, value);
            }
        }

        /// <summary>Writes the script unless this request already has it.</summary>
        public static void EnsureRuntime(HtmlTextWriter writer)
        {
            HttpContext context = HttpContext.Current;
            if (context != null)
            {
                if (context.Items[ItemKey] != null)
                {
                    return;
                }
                context.Items[ItemKey] = true;
            }
            writer.Write(Runtime);
        }

        /// <summary>Answers a callback with only what write writes (the page has the script), then ends.</summary>
        public static void Answer(Action<HtmlTextWriter> write)
        {
            HttpContext.Current.Items[ItemKey] = true;
            HttpResponse response = HttpContext.Current.Response;
            response.Clear();
            response.ContentType = "text/html";
            response.Cache.SetCacheability(HttpCacheability.NoCache);
            HtmlTextWriter writer = new HtmlTextWriter(response.Output);
            write(writer);
            writer.Flush();
            response.End();
        }

        /// <summary>
        /// The map as a JSON object. Values: null/DBNull, bool, numbers, strings, and DateTime as
        /// "/Date(y,M,d,H,m,s)/", read back in the browser as the same local wall-clock time.
        /// </summary>
        public static string Json(IDictionary map)
        {
            StringBuilder sb = new StringBuilder("{");
            foreach (DictionaryEntry entry in map)
            {
                sb.Append(sb.Length > 1 ? "," : "").Append(JsonString(entry.Key)).Append(':').Append(JsonValue(entry.Value));
            }
            return sb.Append('}').ToString();
        }

        private static string JsonValue(object value)
        {
            if (value == null || value is DBNull)
            {
                return "null";
            }
            if (value is bool)
            {
                return (bool)value ? "true" : "false";
            }
            if (value is DateTime)
            {
                DateTime d = (DateTime)value;
                return string.Format(CultureInfo.InvariantCulture, "\"/Date({0},{1},{2},{3},{4},{5})/\"",
                    d.Year, d.Month, d.Day, d.Hour, d.Minute, d.Second);
            }
            if (value is int || value is long || value is short || value is byte || value is decimal
                || (value is double && !double.IsNaN((double)value) && !double.IsInfinity((double)value)))
            {
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            return JsonString(value);
        }

        private static string JsonString(object value)
        {
            return HttpUtility.JavaScriptStringEncode(Convert.ToString(value, CultureInfo.CurrentCulture), true);
        }
    }
}
