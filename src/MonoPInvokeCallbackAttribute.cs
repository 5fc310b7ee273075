using System;

/// The MonoPInvokeCallback attribute allows Unity iOS to perform AOT
/// (Ahead-of-time) compilation optimizations that would otherwise not be
// possible for native code plugins.
//
// This is adapted from the following documentation:
// - http://docs.unity3d.com/Documentation/Manual/PluginsForIOS.html
// - http://docs.unity3d.com/400/Documentation/ScriptReference/
//   MonoPInvokeCallbackAttribute.html
//
// Unfortunately, the MonoPInvokeCallback attribute is not provided by the
// Unity API for Android, so we provide it ourselves.
public sealed class MonoPInvokeCallbackAttribute : Attribute
{
	/// <summary>
	/// The type argument is not stored; the attribute carries no data beyond its presence on a
	/// method.
	/// </summary>
	public MonoPInvokeCallbackAttribute(Type type) {}
}
