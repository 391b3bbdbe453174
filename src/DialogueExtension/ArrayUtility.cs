/*
 * Appends an item by resizing the array one slot longer and replacing the caller's reference.
 */
namespace DialogueExtension
{
    public static class ArrayUtility
    {
        public static void Add<T>(ref T[] array, T item)
        {
            System.Array.Resize(ref array, array.Length + 1);
            array[array.Length - 1] = item;
        }
    }
}
