// Stand-in for the DevExpress WPF chart, editor and printing types: a link that collects its
// details through CreateDetail, shows them through DetailTemplate and prints them with WPF's
// PrintDialog.
using System;
using System.Collections.Generic;
using System.Printing;
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Printing
{
    public class CreateDetailEventArgs : EventArgs
    {
        public object Data { get; set; }
    }

    public class SimpleLink
    {
        private readonly List<object> details = new List<object>();

        public int DetailCount { get; set; }
        public DataTemplate DetailTemplate { get; set; }
        public bool Landscape { get; set; }

        public event EventHandler<CreateDetailEventArgs> CreateDetail;

        // The details are few, so they are always made at once, whatever is asked.
        public void CreateDocument(bool buildInBackground)
        {
            details.Clear();

            for (int i = 0; i < DetailCount; i++)
            {
                CreateDetailEventArgs e = new CreateDetailEventArgs();
                CreateDetail?.Invoke(this, e);
                details.Add(e.Data);
            }
        }

        public void ShowPrintPreviewDialog(Window owner)
        {
            Window preview = new Window();
            preview.Owner = owner;
            preview.Title = "Print Preview";
            preview.Content = new ScrollViewer() { Content = BuildDetails() };
            preview.ShowDialog();
        }

        public void Print()
        {
            PrintDialog dialog = new PrintDialog();
            dialog.PrintTicket.PageOrientation = Landscape ? PageOrientation.Landscape : PageOrientation.Portrait;

            if (dialog.ShowDialog() == true)
            {
                StackPanel page = BuildDetails();
                Size area = new Size(dialog.PrintableAreaWidth, dialog.PrintableAreaHeight);
                page.Measure(area);
                page.Arrange(new Rect(area));
                dialog.PrintVisual(page, "Print");
            }
        }

        // Each detail goes through DetailTemplate with an item whose Content is the detail's Data.
        private StackPanel BuildDetails()
        {
            StackPanel panel = new StackPanel();

            foreach (object data in details)
            {
                panel.Children.Add(new ContentPresenter()
                {
                    Content = new Detail() { Content = data },
                    ContentTemplate = DetailTemplate
                });
            }

            return panel;
        }

        private class Detail
        {
            public object Content { get; set; }
        }
    }
}
