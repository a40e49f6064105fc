// Stand-in for UnityEngine's AndroidJavaObject/AndroidJavaClass (Unity engine is not available here).
// Only the Java classes the scripts name answer, from this machine where a real value exists;
// any other class or method fails as a failing Java call does, with an AndroidJavaException.
using System;
using System.IO;

namespace UnityEngine
{
    public sealed class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    public class AndroidJavaObject : IDisposable
    {
        protected readonly string m_ClassName;
        readonly string m_Path;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_ClassName = className;
            if (className == "android.os.StatFs")
            {
                string path = args != null && args.Length == 1 ? args[0] as string : null;
                if (path == null) throw NoMethod("<init>");
                if (!Directory.Exists(path) && !File.Exists(path)) throw new AndroidJavaException("java.lang.IllegalArgumentException: Invalid path: " + path);
                m_Path = path;
                return;
            }
            throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
        }

        // A class handle or an object handed out by a Java call; no constructor runs.
        internal AndroidJavaObject(string className, bool handle) { m_ClassName = className; }

        /// <summary>
        /// Dispose does nothing here, whereas Unity's Dispose releases the Java reference.
        /// </summary>
        public void Dispose() { }

        public string GetClassName() { return m_ClassName; }

        public void Call(string methodName, params object[] args) { Invoke<VoidResult>(methodName, false, args); }
        public ReturnType Call<ReturnType>(string methodName, params object[] args) { return Invoke<ReturnType>(methodName, false, args); }
        public void CallStatic(string methodName, params object[] args) { Invoke<VoidResult>(methodName, true, args); }
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return Invoke<ReturnType>(methodName, true, args); }

        public FieldType Get<FieldType>(string fieldName) { return Field<FieldType>(fieldName, false); }
        public FieldType GetStatic<FieldType>(string fieldName) { return Field<FieldType>(fieldName, true); }
        /// <summary>
        /// Any field write throws NoSuchFieldError here, whereas Unity sets the Java field.
        /// </summary>
        public void Set<FieldType>(string fieldName, FieldType val) { throw NoField(fieldName); }
        public void SetStatic<FieldType>(string fieldName, FieldType val) { throw NoField(fieldName); }

        struct VoidResult { }

        T Invoke<T>(string methodName, bool isStatic, object[] args)
        {
            object result;
            if (!TryCall(methodName, isStatic, args, out result)) throw NoMethod(methodName);
            // Void Call and CallStatic always throw here, and typed calls need the exact result
            // type, whereas Unity runs the Java method.
            if (typeof(T) == typeof(VoidResult) || result == null || result.GetType() != typeof(T))
                throw NoMethod(methodName);
            return (T)result;
        }

        T Field<T>(string fieldName, bool isStatic)
        {
            // The activity handed out here answers no call or field, whereas in Unity it is the
            // running Android activity.
            if (isStatic && m_ClassName == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" && typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity", true);
            throw NoField(fieldName);
        }

        bool TryCall(string methodName, bool isStatic, object[] args, out object result)
        {
            result = null;
            bool noArgs = args == null || args.Length == 0;
            if (m_ClassName == "android.os.StatFs" && !isStatic && noArgs)
            {
                // Block size is fixed at 4096 here, whereas Android's StatFs reports the file
                // system's own block size.
                const long blockSize = 4096;
                DriveInfo drive = new DriveInfo(m_Path);
                switch (methodName)
                {
                    case "getBlockSize": result = (int)blockSize; return true;
                    case "getBlockSizeLong": result = blockSize; return true;
                    // The int forms truncate the long count, as Java's (int) cast does.
                    case "getAvailableBlocks": result = unchecked((int)(drive.AvailableFreeSpace / blockSize)); return true;
                    case "getAvailableBlocksLong": result = drive.AvailableFreeSpace / blockSize; return true;
                    case "getFreeBlocks": result = unchecked((int)(drive.TotalFreeSpace / blockSize)); return true;
                    case "getFreeBlocksLong": result = drive.TotalFreeSpace / blockSize; return true;
                    case "getBlockCount": result = unchecked((int)(drive.TotalSize / blockSize)); return true;
                    case "getBlockCountLong": result = drive.TotalSize / blockSize; return true;
                    case "getAvailableBytes": result = drive.AvailableFreeSpace; return true;
                    case "getFreeBytes": result = drive.TotalFreeSpace; return true;
                    case "getTotalBytes": result = drive.TotalSize; return true;
                }
            }
            // The camera plug-in's permission check answers the host-set camera permission.
            if (m_ClassName == "com.yusufolokoba.natcam.NatCam" && isStatic && noArgs && methodName == "checkPermissions")
            {
                result = DeviceState.cameraPermission;
                return true;
            }
            return false;
        }

        Exception NoMethod(string methodName)
        {
            return new AndroidJavaException("java.lang.NoSuchMethodError: no method with name='" + methodName + "' in class L" + m_ClassName.Replace('.', '/') + ";");
        }

        Exception NoField(string fieldName)
        {
            return new AndroidJavaException("java.lang.NoSuchFieldError: no field with name='" + fieldName + "' in class L" + m_ClassName.Replace('.', '/') + ";");
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true)
        {
            if (className != "com.unity3d.player.UnityPlayer" && className != "com.yusufolokoba.natcam.NatCam")
                throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
        }
    }
}
