using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using Valvobex.Reporting.Common.Interfaces;
using Valvobex.Reporting.Common.UI.Views;

namespace Valvobex.AddIn.UI.Views
{
	/// <summary>
	///   ContentTableEditorView
	/// </summary>
	[SuppressMessage("StyleCop.CSharp.OrderingRules", "SA1201:Elementsmustappearintheorder", Justification = "Reviewed. Suppression is OK here.")]
	public partial class ContentTableEditorView : WindowBase
	{
		/// <summary>
		///   The is adding entry
		/// </summary>
		private bool isAddingEntry;

		/// <summary>
		///   Initializes a new instance of the <see cref="ContentTableEditorView" /> class.
		/// </summary>
		public ContentTableEditorView()
		{
			this.InitializeComponent();
			// Focus is deferred to Loaded because the text box cannot take focus before the window
			// is shown.
			this.Loaded += this.ContentTableEditorView_Loaded;
		}

		/// <summary>
		///   Contents the table editor view_ loaded.
		/// </summary>
		/// <param name="sender"> The sender. </param>
		/// <param name="e"> The <see cref="RoutedEventArgs" /> instance containing the event data. </param>
		private void ContentTableEditorView_Loaded(object sender, RoutedEventArgs e)
		{
			// Everything is selected first, so typing replaces the existing table name.
			this.TableNameTextBox.SelectAll();
			this.TableNameTextBox.Focus();
		}

		/// <summary>
		///   Called when [field entry border mouse left button down].
		/// </summary>
		/// <param name="sender"> The sender. </param>
		/// <param name="e"> The <see cref="MouseButtonEventArgs" /> instance containing the event data. </param>
		private void OnFieldEntryBorderMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Only a double-click counts, and the search starts at this row's Border, so it finds
			// the AddFieldButton of this template instance and runs it with that row's data.
			if (e.ClickCount == 2)
			{
				if (LogicalTreeHelper.FindLogicalNode(sender as DependencyObject, "AddFieldButton") is Button addFieldButton)
				{
					if (addFieldButton.Command != null)
					{
						addFieldButton.Command.Execute(addFieldButton.DataContext);
					}
				}
			}
		}

		/// <summary>
		///   Entry item Textbox focused event: select the containing radio button.
		/// </summary>
		/// <param name="sender"> The sender. </param>
		/// <param name="e"> The e. </param>
		private void EntryItemTextBoxFocused(object sender, RoutedEventArgs e)
		{
			TextBox entryTextItem = sender as TextBox;
			if (entryTextItem == null)
			{
				return;
			}

			// A visible border marks the entry being edited; it is reset to zero when focus
			// leaves.
			entryTextItem.BorderThickness = new Thickness(1);

			// This walks up the visual tree to the RadioButton that wraps the entry, so focusing
			// the text also selects its entry; with no such ancestor the walk ends at null.
			DependencyObject parent = VisualTreeHelper.GetParent(entryTextItem);
			while (parent != null && !(parent is RadioButton))
			{
				parent = VisualTreeHelper.GetParent(parent);
			}

			if (parent == null)
			{
				return;
			}

			if (!(parent is RadioButton queriedRadioButton))
			{
				return;
			}

			queriedRadioButton.IsChecked = true;
		}

		/// <summary>
		///   Entry item Textbox unfocused event: remove border thickness
		/// </summary>
		/// <param name="sender"> The sender. </param>
		/// <param name="e"> The e. </param>
		private void EntryItemTextBoxUnfocused(object sender, RoutedEventArgs e)
		{
			TextBox entryTextItem = sender as TextBox;
			if (entryTextItem == null)
			{
				return;
			}

			entryTextItem.BorderThickness = new Thickness(0);
		}

		/// <summary>
		///   Entry item Textbox loaded event: focus and select all text if and only if we are adding a new entry
		/// </summary>
		/// <param name="sender"> The sender. </param>
		/// <param name="e"> The e. </param>
		private void EntryTextBox_Loaded(object sender, RoutedEventArgs e)
		{
			var tb = sender as TextBox;
			if (tb == null)
			{
				return;
			}

			// Only the first entry box loaded after "+" was pressed takes focus and has its text
			// selected.
			if (this.isAddingEntry)
			{
				tb.Focus();
				tb.SelectAll();
			}

			// The flag is cleared after any Loaded, so at most one box takes focus per press of
			// "+".
			this.isAddingEntry = false;
		}

		/// <summary>
		///   Adds the entry_ mouse down.
		/// </summary>
		/// <param name="sender"> The sender. </param>
		/// <param name="e"> The <see cref="MouseButtonEventArgs" /> instance containing the event data. </param>
		private void AddEntry_MouseDown(object sender, MouseButtonEventArgs e)
		{
			// PreviewMouseDown tunnels before the click, so the flag is set before the new entry's
			// text box loads.
			this.isAddingEntry = true;
		}
	}
}
