/*
 * A list of SchedaCfgItem whose ToString renumbers each item's Index by position, then serializes
 * the list to JSON.
 */
using System;
using System.Collections.Generic;
using Ext.Net;

namespace DocPortalExt.UI
{
	public class SchedaConfig : List<SchedaCfgItem>
	{
		public override string ToString()
		{
			for (var i = 0; i < Count; i++)
				this[i].Index = i;
			return JSON.Serialize(this);
		}
	}
}
