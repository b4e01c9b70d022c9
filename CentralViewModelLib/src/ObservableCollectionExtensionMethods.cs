/*
 * Empties the target collection, then adds each source item through the object returned by
 * DelayNotifications.
 */
using System.Runtime.CompilerServices;
namespace CentralViewModelLib
{
    public static class ObservableCollectionExtensionMethods
    {
        public static void Replace<T>(this ObservableCollectionEx<T> currentCollection, ObservableCollectionEx<T> newCollection)
        {
            currentCollection.Clear();
            // Clear runs before this block, outside the delayed scope; leaving the block disposes
            // that object.
            using (var disp = currentCollection.DelayNotifications())
            {
                foreach (var item in newCollection)
                    disp.Add(item);
            }
        }
    }
}
