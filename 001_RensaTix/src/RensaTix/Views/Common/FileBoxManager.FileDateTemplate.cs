/*
 * Builds a bold 18-point label on a gray background, with its text bound by path to the FileDate
 * property of its binding context.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace RensaTix.Views.Common
{
	public partial class FileBoxManager
	{
		private sealed class FileDateTemplate
		{
			internal object LoadDataTemplate()
			{
				var dateLabel = new Label
				{
					FontSize = 18,
					FontAttributes = FontAttributes.Bold,
					BackgroundColor = Colors.Gray
				};
				dateLabel.SetBinding(Label.TextProperty, new Binding("FileDate"));
				return dateLabel;
			}
		}
	}
}
