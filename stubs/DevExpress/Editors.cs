// Stand-in for the DevExpress WPF chart, editor and printing types: the image editor, shown
// read-only as a plain WPF Image (its SourceProperty is Image.SourceProperty).
using System.Windows.Controls;

namespace DevExpress.Xpf.Editors
{
    public class ImageEdit : Image
    {
    }
}
