using System;
using System.IO;
using System.Runtime.InteropServices;

/// <summary>
/// Console example of TalsaRel: NSString round trip, a struct result, and a class whose method runs in C#.
/// </summary>
public static class Program
{
    [StructLayout(LayoutKind.Sequential)]
    struct NSRange
    {
        public ulong location;
        public ulong length;
    }

    public static void Main()
    {
        // Unity's iOS player resolves "__Internal" to the app itself; here it is the native half built next to us.
        NativeLibrary.SetDllImportResolver(typeof(TalsaRel).Assembly, (name, assembly, path) =>
            name == "__Internal" ? NativeLibrary.Load(Path.Combine(AppContext.BaseDirectory, "libtalsarel.so")) : IntPtr.Zero);

        var text = TalsaRel.Helper.StringToNSString("Hello from C#");
        Console.WriteLine("string:      " + TalsaRel.Helper.NSStringToString(text));
        Console.WriteLine("length:      " + text.Call("length").AsInt32());
        Console.WriteLine("description: " + TalsaRel.Helper.GetDescription(text));
        Console.WriteLine("class name:  " + text.GetClassName());

        var range = text.Call("rangeOfString:", TalsaRel.Helper.StringToNSString("from")).AsStruct<NSRange>();
        Console.WriteLine("rangeOfString: \"from\" -> location " + range.location + ", length " + range.length);

        var greeter = TalsaRel.CreateClass("Greeter", "NSObject");
        greeter.AddMethod("greeting", args => args.ReturnObject = TalsaRel.Helper.StringToNSString("Hello from a C# method"));
        greeter.RegisterClass();
        var instance = TalsaRel.GetClass("Greeter").Call("new");
        // Key-value coding finds -greeting and calls it from Objective-C.
        var greeting = instance.Call("valueForKey:", TalsaRel.Helper.StringToNSString("greeting"));
        Console.WriteLine("[greeter valueForKey:@\"greeting\"] -> " + TalsaRel.Helper.NSStringToString(greeting));
    }
}
