/*
 * Option enums for forms: suspending on job cancel, message box buttons, default button, icon type
 * and picture zoom modes.
 */
namespace ValroVex.Forms
{
	internal enum JobFormCanceling
	{
		DoNotSuspend,
		Suspend
	}

	internal enum MsgButton
	{
		Ok = 0,
		OkCancel = 1,
		AbortRetryIgnore = 2,
		YesNoCancel = 3,
		YesNo = 4,
		RetryCancel = 5
	}

	internal enum MsgDefault
	{
		Btn1 = 0,
		Btn2 = 256,
		Btn3 = 512
	}

	/// <summary>
	/// Button, default and type values occupy separate bits, so one of each can be added: YesNo +
	/// Btn2 + Question = 4 + 256 + 32 = 292.
	/// </summary>
	internal enum MsgType
	{
		Info = 64,
		Question = 32,
		Alert = 48,
		Error = 16
	}

	internal enum PictureZoom
	{
		Fit,
		SidesFit,
		ActualSize,
		ActualDPI,
		In,
		Out,
		Custom
	}
}
