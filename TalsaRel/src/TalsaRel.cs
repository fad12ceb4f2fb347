/*
 * Lets C# code message Objective-C objects and define Objective-C classes whose methods run
 * managed handlers, through a set of native bridge entry points. The static constructor installs a
 * single managed callback before the type is first used. CreateClass obtains a native class,
 * Class.AddMethod stores a handler under the key "ClassName###selector" and declares the selector
 * natively, and RegisterClass hands the class back to native code. When native code invokes such a
 * selector, CallbackFunction reads the raw arguments, finds the handler by the receiver's runtime
 * class name and the selector, runs it, and returns the handle the handler left in ReturnObject.
 * Outgoing calls go through Object.Call, which copies each argument into unmanaged memory, and
 * CallMethod, which sends them under a lock shared by all instances and reads the result back as
 * either an object handle or a byte buffer.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System;
public class TalsaRel
{
    [DllImport ("__Internal", EntryPoint="TalsaRel_CreateClass")]
    private static extern IntPtr TalsaRel_CreateClass(string szClassName, String szSuperClassName);
    [DllImport ("__Internal", EntryPoint="TalsaRel_AddProtocol")]
    private static extern void TalsaRel_AddProtocol(IntPtr pClass, string szProtocolName);
    [DllImport ("__Internal", EntryPoint="TalsaRel_AddMethod")]
    private static extern void TalsaRel_AddMethod(IntPtr pClass, string szMethodName, string szTypes);
    [DllImport ("__Internal", EntryPoint="TalsaRel_RegisterClass")]
    private static extern void TalsaRel_RegisterClass(IntPtr pClass);
    [DllImport ("__Internal", EntryPoint="TalsaRel_GetClass")]
    private static extern IntPtr TalsaRel_GetClass(string szClassName);
    [DllImport ("__Internal", EntryPoint="TalsaRel_CallMethod")]
    private static extern IntPtr TalsaRel_CallMethod(IntPtr pInstance, string szMethodName, IntPtr pArgs, Int32 argsCount, IntPtr ppReturnedBytes);
    [DllImport("__Internal", EntryPoint="NSStringFromClass")]
    private static extern IntPtr NSStringFromClass(IntPtr aClass);
    [DllImport ("__Internal", EntryPoint="TalsaRel_SetCallback")]
    private static extern void TalsaRel_SetCallback(CallbackDelegate callback);
    
    /// <summary>
    /// Receives a pointer to the native argument array and returns an object handle, or zero for
    /// nil.
    /// </summary>
    private delegate IntPtr CallbackDelegate(IntPtr pArguments);
    // Kept in a static field so the delegate handed to native code is never collected.
    static CallbackDelegate _callback = CallbackFunction;
    static TalsaRel() { TalsaRel_SetCallback(_callback); }
    
    #region public structures
    
    /// <summary>
    /// Holds either an object handle or a managed copy of a value returned as bytes; each
    /// constructor sets one and leaves the other zero or null.
    /// </summary>
    public class Object
    {
        public Object(IntPtr handle)
        {
            Handle = handle;
            Bytes = null;
        }
        
        public Object(Byte[] bytes)
        {
            Handle = IntPtr.Zero;
            Bytes = bytes;
        }
        
        /// <summary>
        /// One lock for all instances, so only one native call through CallMethod runs at a time.
        /// </summary>
        static object _callLocker = new object();
        
        public IntPtr Handle { get; private set;}
        public Byte[] Bytes { get; private set;}
        
        /// <summary>
        /// Checks only Handle, so a byte-valued Object also reports nil.
        /// </summary>
        public Boolean IsNil { get { return (Handle == IntPtr.Zero); } }
        
        /// <summary>
        /// AsBool and the readers below decode from offset 0 of Bytes, so they need a byte-valued
        /// Object of at least the type's size; BitConverter throws on a null or too-short array.
        /// </summary>
        public Boolean AsBool()
        {
            return BitConverter.ToBoolean(Bytes, 0);
        }
        
        public float AsFloat()
        {
            return BitConverter.ToSingle(Bytes, 0);
        }
        
        public double AsDouble()
        {
            return BitConverter.ToDouble(Bytes, 0);
        }
        
        public Int32 AsInt32()
        {
            return BitConverter.ToInt32(Bytes, 0);
        }
        
        public T AsStruct<T>() where T : struct
        {
            // Pinning stops the collector from moving the array while PtrToStructure reads through
            // its raw address; Bytes must be at least the marshaled size of T.
            GCHandle pinnedBytes = GCHandle.Alloc(Bytes, GCHandleType.Pinned);
            T result = (T) Marshal.PtrToStructure(pinnedBytes.AddrOfPinnedObject(), typeof(T));
            pinnedBytes.Free();
            return result;
        }

        public override bool Equals (object obj)
        {
            var other = obj as Object;

            // Compares handles only, so any two byte-valued Objects (both with a zero handle) are
            // equal whatever their bytes.
            return other != null && other.Handle.Equals (Handle);
        }

        public override int GetHashCode ()
        {
            return Handle.GetHashCode () + (Bytes != null ? Bytes.GetHashCode () : 0);
        }

        public override string ToString ()
        {
            return string.Format ("[Object: Handle=0x{0} Bytes={1} ]", 
                Handle.ToString ("x8"), 
                Bytes != null ? "byte[" + Bytes.Length + "]" : "<null>");
        }

        public string GetClassName()
        {
            // Sends "class" to the receiver, turns that class handle into an NSString with
            // NSStringFromClass, and decodes it with Helper.
            var clsName = new Object(NSStringFromClass(Call("class").Handle));
            return Helper.NSStringToString(clsName);
        }
        
        /// <summary>
        /// Every argument is passed by address in its own unmanaged block: null becomes a cell
        /// holding a zero pointer, a string becomes an ANSI copy plus a cell holding its address, a
        /// byte-valued Object becomes a copy of its bytes, a handle Object becomes a cell holding
        /// the handle, and anything else is marshaled as a struct. For example, Call("a:b:", "x",
        /// 5) builds two blocks, the second 4 bytes long, plus one string buffer.
        /// </summary>
        public Object Call(string methodName, params object[] argObjects)
        {
            List<IntPtr> arrArgs = new List<IntPtr>();
            // The string buffers are tracked apart because arrArgs only holds the cells pointing
            // at them; both must outlive the native call.
            List<IntPtr> arrToFreeLater = new List<IntPtr>();

            foreach (var arg in argObjects)
            {
                if (arg == null)
                {
                    IntPtr pNil = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(IntPtr))); 
                    Marshal.WriteIntPtr(pNil, IntPtr.Zero);
                    arrArgs.Add(pNil);
                }
                else if (arg is string)
                {
                    IntPtr pString = Marshal.StringToHGlobalAnsi((string)arg);
                    arrToFreeLater.Add(pString);
                    
                    IntPtr pArg = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(IntPtr))); 
                    Marshal.WriteIntPtr(pArg, pString);
                    arrArgs.Add(pArg);
                }
                else if (arg is Object)
                {
                    var obj = (Object)arg;
                    if (obj.Bytes != null)
                    {
                        var data = Marshal.AllocHGlobal(obj.Bytes.Length);
                        Marshal.Copy(obj.Bytes, 0, data, obj.Bytes.Length);
                        arrArgs.Add(data);
                    }
                    else
                    {
                        IntPtr pObject = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(IntPtr))); 
                        Marshal.WriteIntPtr(pObject, obj.Handle);
                        arrArgs.Add(pObject);
                    }
                }
                else // struct type
                {
                    IntPtr pStruct = Marshal.AllocHGlobal(Marshal.SizeOf(arg.GetType()));
                    Marshal.StructureToPtr(arg, pStruct, false);
                    arrArgs.Add(pStruct);
                }
            }
            
            var rval = CallMethod(methodName, arrArgs.ToArray());

            // All blocks are freed as soon as the call returns, so native code cannot use these
            // pointers afterwards.
            foreach (var ptr in arrArgs)
            {
                Marshal.FreeHGlobal(ptr);
            }
            
            foreach (var strPtr in arrToFreeLater)
            {
                Marshal.FreeHGlobal(strPtr);
            }
            
            return rval;
        }

        /// <summary>
        /// Packs the argument pointers into one unmanaged array and adds an out cell; the native
        /// call's return value means a handle or a byte count depending on what it writes to that
        /// cell.
        /// </summary>
        private Object CallMethod(string methodName, IntPtr[] args)
        {
            lock(_callLocker)
            {
                IntPtr ppData = Marshal.AllocHGlobal(args.Length * Marshal.SizeOf(typeof(IntPtr)));
                IntPtr pReturnBytesState = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(IntPtr)));
                Marshal.Copy(args, 0, ppData, args.Length);
                var pReturnedBytesLength = TalsaRel_CallMethod(Handle, methodName, ppData, args.Length, pReturnBytesState);
                // The out cell is read before it is freed.
                var pReturnedBytes = Marshal.ReadIntPtr(pReturnBytesState);
                Marshal.FreeHGlobal(pReturnBytesState);
                Marshal.FreeHGlobal(ppData);
                
                // A zero out cell means the return value itself is the object handle, which may be
                // nil.
                if (pReturnedBytes == IntPtr.Zero) // returned object
                {
                    return new Object(pReturnedBytesLength);
                }
                else // returned bytes
                {
                    // For example, a double result comes back as length 8 with a pointer to 8
                    // bytes, copied here so AsDouble works on the managed array.
                    var bytesLen = pReturnedBytesLength.ToInt32();
                    var rval = new Byte[bytesLen];
                    Marshal.Copy(pReturnedBytes, rval, 0, rval.Length);
                    return new Object(rval);
                }
            }
        }
    }
    
    /// <summary>
    /// Wraps a native class under construction; ClassName forms the first half of every handler
    /// key.
    /// </summary>
    public class Class
    {
        internal Class(IntPtr handle, string className)
        {
            Handle = handle;
            ClassName = className;
        }
        
        public IntPtr Handle {get; private set;}
        public string ClassName { get; private set; }
        
        public override string ToString ()
        {
            return string.Format ("[Class: Handle={0}, ClassName={1}]", Handle, ClassName);
        }

        public override bool Equals (object obj)
        {
            var other = obj as Class;
            
            return other != null && other.Handle.Equals (Handle);
        }
        
        public override int GetHashCode ()
        {
            return Handle.GetHashCode ();
        }

        public void AddMethod(string methodName, Action<Arguments> method)
        {
            // For class "MyView" and selector "draw:" the key is "MyView###draw:"; adding the same
            // pair again replaces the handler.
            string key = ClassName + "###" + methodName;
            // The wrapper swallows any exception from the handler, so none reaches the native
            // caller; ReturnObject then keeps whatever value the handler set before throwing.
            _methods[key] = args => {
                try {
                    method (args);
                } catch {}
            };
            TalsaRel_AddMethod (Handle, methodName, null);
        }
        
        public void RegisterClass()
        {
            TalsaRel_RegisterClass(Handle);
        }
    }
    
    /// <summary>
    /// Copies exactly ten pointer slots from the native array: slot 0 holds the address of self,
    /// slot 1 the selector string, and parameters start at slot 2.
    /// </summary>
    public class Arguments
    {
        private IntPtr[] arrArguments;
        
        internal Arguments(IntPtr pArguments)
        {
            arrArguments = new IntPtr[10];
            Marshal.Copy(pArguments, arrArguments, 0, arrArguments.Length);
        }
        
        public Object ReturnObject { get; internal set; }
        
        public string GetCString(int paramIndex)
        {
            // paramIndex is shifted by 2, so GetCString(0) reads slot 2 and GetCString(-1) reads
            // the selector in slot 1; the usable range is -2 to 7. A zero slot yields null.
            return Marshal.PtrToStringAnsi(arrArguments[paramIndex + 2]);
        }
        
        public Object GetObject(int paramIndex)
        {
            // Wraps the slot value itself as a handle, while GetSelf dereferences slot 0 to reach
            // the object.
            return new Object(arrArguments[paramIndex + 2]);
        }
        
        internal Object GetSelf()
        {
            return new Object(Marshal.ReadIntPtr(arrArguments[0]));
        }
        
        public override string ToString ()
        {
            return string.Format ("[Arguments: ReturnObject={0}]", ReturnObject);
        }
    }
    
    #endregion
    
    #region static methods
    
    /// <summary>
    /// Shared by all created classes; written by AddMethod and read by CallbackFunction.
    /// </summary>
    static Dictionary<string, Action<Arguments>> _methods = new Dictionary<string, Action<Arguments>>();
    
    public static Object GetClass(string className)
    {
        var pClass = TalsaRel_GetClass(className);
        
        // A class comes back as an Object so class methods can be sent with Call.
        return new Object(pClass);
    }
    
    public static Class CreateClass(string className, string superClassName)
    {
        var pClass = TalsaRel_CreateClass(className, superClassName);
        
        return new Class(pClass, className);
    }
    
    /// <summary>
    /// Runs for each native invocation of a method added through AddMethod.
    /// </summary>
    private static IntPtr CallbackFunction(IntPtr pArguments)
    {
        Arguments args = new Arguments(pArguments);
        
        // The receiver's runtime class name is used, so an instance of a subclass builds a
        // different key and no handler runs.
        string key = args.GetSelf().GetClassName() + "###" + args.GetCString(-1);
        if (_methods.ContainsKey(key)) 
        {
            _methods[key] (args);
        }
        
        // With no handler, or none that set ReturnObject, nil is returned; only Handle is passed
        // back, so a byte-valued ReturnObject also returns zero.
        return args.ReturnObject == null ? IntPtr.Zero : args.ReturnObject.Handle;
    }
    
    #endregion
    
    #region helper object
    
    static public class Helper
    {
        static public string NSStringToString(Object nsString)
        { 
            // Sends UTF8String and reads the returned handle as a C string pointer.
            var pCStr = nsString.Call("UTF8String");
            return Marshal.PtrToStringAnsi(pCStr.Handle);
        }
        
        static public Object StringToNSString(string str)
        {
            var nsString = GetClass("NSString");
            // Call marshals str as an ANSI buffer and passes a pointer to it as the single
            // argument.
            return nsString.Call("stringWithUTF8String:", str);
        }
        
        static public string GetDescription(Object self)
        {
            // Returns the receiver's description as a managed string.
            return NSStringToString(self.Call("description"));
        }
    }
    
    #endregion
}
