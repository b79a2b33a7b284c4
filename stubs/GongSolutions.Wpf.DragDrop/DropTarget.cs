// Stand-in for gong-wpf-dragdrop: the drop-target contract the view models implement and the drop info they read.
using System.Collections;
using System.Windows;

namespace GongSolutions.Wpf.DragDrop
{
    public interface IDropTarget
    {
        void DragEnter(IDropInfo dropInfo);
        void DragOver(IDropInfo dropInfo);
        void DragLeave(IDropInfo dropInfo);
        void Drop(IDropInfo dropInfo);
    }

    public interface IDropInfo
    {
        object Data { get; }
        DragInfo DragInfo { get; }
        object TargetItem { get; }
        int InsertIndex { get; }
        DragDropEffects Effects { get; set; }
        /// <summary>
        /// Only stored here and never drawn, whereas the package shows a highlight or insert-line
        /// adorner from it.
        /// </summary>
        DropTargetAdorners DropTargetAdorner { get; set; }
    }

    public enum DropTargetAdorners
    {
        None,
        Highlight,
        Insert
    }

    public class DragInfo
    {
        public object Data { get; internal set; }
        public IEnumerable SourceCollection { get; internal set; }
    }

    internal class DropInfo : IDropInfo
    {
        public object Data { get; internal set; }
        public DragInfo DragInfo { get; internal set; }
        public object TargetItem { get; internal set; }
        public int InsertIndex { get; internal set; }
        public DragDropEffects Effects { get; set; }
        public DropTargetAdorners DropTargetAdorner { get; set; }
    }
}
