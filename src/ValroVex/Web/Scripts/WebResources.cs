using System.Web.UI;

// Script incapsulati delle pagine WPage (PageScript), serviti da WebResource.axd.
[assembly: WebResource("ValroVex.Web.Scripts.Main.js", "application/javascript")]
[assembly: WebResource("ValroVex.Web.Scripts.jquery-1.10.2.js", "application/javascript")]
[assembly: WebResource("ValroVex.Web.Scripts.modernizr-2.6.2.js", "application/javascript")]
