/*
 * Declares the callback a rowset form raises to open a DataRow, the image kinds a rowset column
 * may show, and row marking modes.
 */
using System;
using System.Data;

using ValroVex.OS;

namespace ValroVex.Forms
{
	internal delegate void RowsetFormOpenHandler(DataRow row);

	internal enum RowsetColumnImage
	{
		MailDownloaded,
		MailImportance,
		MailIcon,
		MailAttachment,
		MailStatusFlag,
		Custom
	}

	internal enum RowsetMarking
	{
		Disabled = 0,
		Single,
		Multiple
	}
}
