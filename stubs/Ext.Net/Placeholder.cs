// Stand-in for Ext.NET: filled by the Ext.NET stand-in issues.
namespace Ext.Net { }
