/*
 * Returns the bytes free at the app's persistent data path using Android StatFs: the block size
 * times the number of available blocks, for example 4096 × 1,000,000 ≈ 4.1e9. Both values are cast
 * to float before they are multiplied.
 */
using UnityEngine;

    public class DiskSpace : MonoBehaviour {
        public static float FreeSpace()
        {
            using (AndroidJavaObject stat =
                new AndroidJavaObject("android.os.StatFs", Application.persistentDataPath))
            {
                var blockSize = stat.Call<int>("getBlockSize");
                var availableBlocks = stat.Call<int>("getAvailableBlocks");

                return (float) blockSize*(float) availableBlocks;
            }
        }
    }
