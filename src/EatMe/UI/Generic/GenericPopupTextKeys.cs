/*
 * Bundles the localization keys for a popup's title, message and buttons, together with arguments
 * for the message text. The fields are readonly and set only by the constructor.
 */
namespace EatMe.UI.Generic
{
	public struct GenericPopupTextKeys
	{
		/// <summary>
		/// The cancel key defaults to "Default_Cancel". params gathers any trailing arguments and
		/// gives an empty array when there are none.
		/// </summary>
		public GenericPopupTextKeys(string titleKey,string messageKey,string buttonKeyOk,string buttonKeyCancel = "Default_Cancel",params object[] textObjects)
		{
			TitleKey = titleKey;
			MessageKey = messageKey;
			ButtonKeyOk = buttonKeyOk;
			ButtonKeyCancel = buttonKeyCancel;
			MessageParams = textObjects;
		}
		public readonly string TitleKey;
		public readonly string MessageKey;
		public readonly string ButtonKeyOk;
		public readonly string ButtonKeyCancel;
		public readonly object[] MessageParams;
	}

}
