using CommunityToolkit.Mvvm.Messaging.Messages;

namespace RensaTix
{
	// --------------------------------------------------------------------------------

	public sealed partial class ViewActionMessage : ValueChangedMessage<CommandParamData>
	{
		// Parameterを追加する時は public object Parameter { get; private set;}のように
		// setterをつける
		// setterがないパラメータはpublic object Parameter { get;}のように
		// メッセージのconstructor内で初期化しなければならない
		public object Parameter { get; }

		/// <summary>
		/// The action becomes the message's Value; parameter defaults to null, so receivers must
		/// allow for it.
		/// </summary>
		public ViewActionMessage(CommandParamData action, object parameter = null) : base(action)
		{
			Parameter = parameter;
		}
	}
}
