using System;

namespace Syncfusion.Maui.PdfViewer
{
	/// <summary>
	/// The print settings for the document print operation.
	/// </summary>
	/// <remarks>
	/// The <see cref="PrintQuality"/> property can be set to define the print quality of the document.
	/// </remarks>
	/// <example>
	/// The following example describes how to print the PdfViewer content.
	/// <para></para>
	/// <code lang="C#">
	/// <![CDATA[
	///	pdfviewer.PrintSettings.PrintQuality = PrintQuality.Default;
	///	await pdfviewer.PrintAsync();
	/// ]]>
	/// </code>
	/// </example>
	public sealed class PrintSettings
	{
		/// <summary>
		/// Starts at PrintQuality.Default; the setter stores any value as given.
		/// </summary>
		private PrintQuality m_printQuality = PrintQuality.Default;

		/// <summary>
		/// Gets or sets the quality of the printed document.
		/// </summary>
		/// <value>
		/// <see cref="PrintQuality"/> instance.
		/// </value>
		public PrintQuality PrintQuality
		{
			get { return m_printQuality; }
			set { m_printQuality = value; }
		}
	}
}
