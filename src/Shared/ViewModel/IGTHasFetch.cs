/*
 * Internal contract for objects that reload their data without arguments.
 */
namespace Shared.ViewModel {
    internal interface IGTHasFetch {
        void FetchData();
    }
}
