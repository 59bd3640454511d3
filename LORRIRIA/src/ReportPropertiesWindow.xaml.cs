/*
 * Runs a properties dialog that closes with a positive result from its button and can print its
 * visible sections. Printing copies each visible section and hands the copies to a nested
 * paginator. The paginator stacks them on template pages sized to the printer's imageable area and
 * starts a new page when a section would overflow. Page numbers are then written into every
 * footer, and the fixed document is sent to the printer.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using LORRIRIA.Reports;
using LORRIRIA.Reports.Graph;
using System.Windows.Markup;
using System.Windows.Annotations;
using System.Printing;
using System.Windows.Interop;
using PrintTemplates = LORRIRIA.Reports.PrintTemplates;

namespace LORRIRIA
{
	/// <summary>
	/// Interaction logic for ReportPropertiesWindow.xaml
	/// </summary>
	public partial class ReportPropertiesWindow : Window
	{
		public ReportPropertiesWindow()
		{
			this.InitializeComponent();
		}

		private void Button_Click(object sender, RoutedEventArgs e)
		{
			// Setting DialogResult on a window shown with ShowDialog closes it and returns true to
			// the caller.
			this.DialogResult = true;
		}

		/// <summary>
		/// Prints the window's properties, page by page, under its title. Each part is printed as a
		/// copy of what the window shows.
		/// </summary>
		private void btnPrint_Click(object sender, RoutedEventArgs e)
		{
			PrintDialog dlg = new PrintDialog();
			if (dlg.ShowDialog() != true)
				return;

			// Pages are sized to the printable region reported for the chosen ticket rather than
			// the full sheet.
			PrintCapabilities capabilities = dlg.PrintQueue.GetPrintCapabilities(dlg.PrintTicket);
			Size size = new Size(capabilities.PageImageableArea.ExtentWidth, capabilities.PageImageableArea.ExtentHeight);
			Pagenator pagenator = new Pagenator(size, capabilities);
			pagenator.Add(CreateTitleText(Title));
			// Elements already in this window can't take a second parent, so each visible part is
			// round-tripped through XAML into a separate copy.
			foreach (UIElement part in new UIElement[] { propsGrid, pnlSig, flagGrp, timeMarkerList })
			{
				if (part.Visibility == Visibility.Visible)
					pagenator.Add((UIElement)XamlReader.Parse(XamlWriter.Save(part)));
			}
			// Must run before printing: it closes the last partly filled page and writes the
			// footers.
			pagenator.UpdatePageNumbers();
			dlg.PrintDocument(pagenator.Paginator, Title);
		}

		private TextBlock CreateTitleText(string text)
		{
			TextBlock txt = new TextBlock()
			{
				Margin = new Thickness(0, 30, 0, 0),
				HorizontalAlignment = HorizontalAlignment.Left,
				FontSize = 23,
			};

			txt.Text = text;
			return txt;
		}

		/// <summary>
		/// Fills one template at a time with stacked elements and turns each full template into a
		/// fixed page of the document.
		/// </summary>
		private sealed class Pagenator
		{
			readonly FixedDocument doc = new FixedDocument();
			readonly List<PrintTemplates.ReportPropertiesPrintTemplate> pages = new List<PrintTemplates.ReportPropertiesPrintTemplate>();
			FixedPage page;
			PrintTemplates.ReportPropertiesPrintTemplate templatePart;
			readonly Size bounds;
			readonly PrintCapabilities capabilities;
			public Pagenator(Size size, PrintCapabilities capab)
			{
				bounds = size;
				capabilities = capab;
				doc = new FixedDocument();
				doc.DocumentPaginator.PageSize = size;
				
				page = new FixedPage();
				page.Width = size.Width;
				templatePart = new PrintTemplates.ReportPropertiesPrintTemplate();
				
			}

			public DocumentPaginator Paginator
			{
				get { return doc.DocumentPaginator; }
			}

			/// <summary>
			/// If the new element pushes the template past the page height, it is taken out, the
			/// current page is finished without it, and it starts the next page.
			/// </summary>
			public void Add(UIElement element)
			{
				AddAndRemeasure(element);

				var desired = templatePart.DesiredSize;
				if (desired.Height > bounds.Height)
				{
					templatePart.MainPanel.Children.Remove(element);
					FinalizePage();
					templatePart.MainPanel.Children.Add(element);
				}
			}

			public bool WillFit(UIElement element)
			{
				AddAndRemeasure(element);

				var desired = templatePart.DesiredSize;
				var result = desired.Height <= bounds.Height;

				templatePart.MainPanel.Children.Remove(element);

				return result;
			}

			private void AddAndRemeasure(UIElement element)
			{
				templatePart.MainPanel.Children.Add(element);
				templatePart.UpdateLayout();
				// Measuring with unbounded space makes DesiredSize the content's natural height,
				// which is then compared with the page height.
				templatePart.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
			}

			/// <summary>
			/// Lays the template out at the imageable area's origin, wraps the page in the
			/// document, and keeps the template for footer numbering before starting a fresh page
			/// and template.
			/// </summary>
			public void FinalizePage()
			{
				page.Children.Add(templatePart);
				page.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
				page.Arrange(new Rect(new Point(capabilities.PageImageableArea.OriginWidth, capabilities.PageImageableArea.OriginHeight), bounds));
				
				templatePart.Width = page.ActualWidth;
				templatePart.Height = page.ActualHeight;

				var pageContent = new PageContent() { Width = doc.DocumentPaginator.PageSize.Width };
				((IAddChild)pageContent).AddChild(page);
				templatePart.UpdateLayout();
				
				doc.Pages.Add(pageContent);
				pages.Add(templatePart);


				page = new FixedPage();
				templatePart = new PrintTemplates.ReportPropertiesPrintTemplate();
			}

			public void UpdatePageNumbers()
			{
				// The pending template is finished if it holds elements, or if no page exists yet,
				// so the document always has at least one page.
				if (pages.Count == 0 || templatePart.MainPanel.Children.Count > 0)
				{
					FinalizePage();
				}
				int total = pages.Count;
				int i = 1;
				foreach (PrintTemplates.ReportPropertiesPrintTemplate p in pages)
				{
					// Footers are written only once all pages exist, so the total is known; with
					// three pages they receive 1, 2 and 3, each with total 3.
					p.FooterText.Text = String.Format(LORRIRIA.Properties.PrintingRes.PageNumFormat, i++, total);
					p.UpdateLayout();
				}
			}
		}
	}
}
