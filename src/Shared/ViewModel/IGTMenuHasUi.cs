/*
 * Internal contract for a menu that holds its UI as an untyped object.
 */
namespace Shared.ViewModel {
    internal interface IGTMenuHasUi {
        object Ui { get; set; }
    }
}
