/*
 * Runs TalsaRel's Objective-C bridge against a native library. TalsaRelNative's static constructor
 * installs an import resolver for TalsaRel's assembly that maps the "__Internal" library name to
 * libtalsarel.so beside the test binaries. Other names get IntPtr.Zero, which leaves them to
 * default loading. Each test instance calls the empty Load, which makes the runtime run that
 * static constructor once before any TalsaRel call. NS and Str convert between C# strings and
 * NSString objects, and tests create a class, send messages with several argument types and read
 * typed results.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;

/// <summary>
/// Resolves TalsaRel's "__Internal" imports to libtalsarel.so, as Unity's iOS player resolves them to the app.
/// </summary>
static class TalsaRelNative
{
    static TalsaRelNative()
    {
        // Runs once per process because it is in a static constructor; setting a second resolver
        // for the same assembly throws.
        NativeLibrary.SetDllImportResolver(typeof(TalsaRel).Assembly, (name, assembly, path) =>
            name == "__Internal" ? NativeLibrary.Load(Path.Combine(AppContext.BaseDirectory, "libtalsarel.so")) : IntPtr.Zero);
    }

    /// <summary>
    /// Empty on purpose: calling it is enough to make the static constructor run.
    /// </summary>
    public static void Load() {}
}

public class TalsaRelTests
{
    /// <summary>
    /// Sequential layout with two ulong fields, matching the native NSRange of two NSUInteger
    /// values on 64-bit platforms, so it can be passed and returned by value.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct NSRange
    {
        public ulong location;
        public ulong length;
    }

    public TalsaRelTests()
    {
        TalsaRelNative.Load();
    }

    static TalsaRel.Object NS(string s)
    {
        return TalsaRel.Helper.StringToNSString(s);
    }

    static string Str(TalsaRel.Object nsString)
    {
        return TalsaRel.Helper.NSStringToString(nsString);
    }

    [Fact]
    public void CreatedClassRunsItsMethodsInCSharp()
    {
        var cls = TalsaRel.CreateClass("TalsaRelTestGreeter", "NSObject");
        cls.AddMethod("greeting", args => args.ReturnObject = NS("hello"));
        // The selector has two arguments: an NSString read with GetObject(0) and a C string read
        // with GetCString(1). Called with "hi" and "there", it returns "hi there".
        cls.AddMethod("greet:and:", args => args.ReturnObject = NS(Str(args.GetObject(0)) + " " + args.GetCString(1)));
        cls.RegisterClass();
        // Sending new to the registered class gives an instance whose methods run the C# delegates
        // above.
        var greeter = TalsaRel.GetClass("TalsaRelTestGreeter").Call("new");

        // Key-value coding calls -greeting from Objective-C.
        Assert.Equal("hello", Str(greeter.Call("valueForKey:", NS("greeting"))));
        Assert.Equal("hi there", Str(greeter.Call("greet:and:", NS("hi"), "there")));
    }

    [Fact]
    public void CallsTakeStringObjectAndStructArguments()
    {
        var abc = TalsaRel.GetClass("NSString").Call("stringWithUTF8String:", "abc");
        Assert.Equal("abcdef", Str(abc.Call("stringByAppendingString:", NS("def"))));
        // From "abc", the range starting at 1 with length 2 gives "bc".
        Assert.Equal("bc", Str(abc.Call("substringWithRange:", new NSRange { location = 1, length = 2 })));
    }

    [Fact]
    public void ResultsReadAsBoolIntFloatDoubleAndStruct()
    {
        var number = TalsaRel.GetClass("NSNumber").Call("numberWithDouble:", 2.5);
        // From 2.5, boolValue is true because the value is non-zero, intValue truncates to 2, and
        // both float and double read 2.5 exactly.
        Assert.True(number.Call("boolValue").AsBool());
        Assert.Equal(2, number.Call("intValue").AsInt32());
        Assert.Equal(2.5f, number.Call("floatValue").AsFloat());
        Assert.Equal(2.5, number.Call("doubleValue").AsDouble());
        // "flow" starts at index 7 of "colour flow" and is 4 long.
        var range = NS("colour flow").Call("rangeOfString:", NS("flow")).AsStruct<NSRange>();
        Assert.Equal(7UL, range.location);
        Assert.Equal(4UL, range.length);
    }

    [Fact]
    public void StringsRoundTripThroughNSString()
    {
        var nsString = NS("colour flow");
        Assert.Equal("colour flow", Str(nsString));
        // length counts UTF-16 units, and the 11 characters of "colour flow" are all single units.
        Assert.Equal(11, nsString.Call("length").AsInt32());
    }

    [Fact]
    public void ObjectsGiveDescriptionAndClassName()
    {
        var obj = TalsaRel.GetClass("NSObject").Call("new");
        Assert.Equal("NSObject", obj.GetClassName());
        // The default description starts with the class name after an angle bracket, so only that
        // prefix is checked.
        Assert.StartsWith("<NSObject", TalsaRel.Helper.GetDescription(obj));
    }
}
