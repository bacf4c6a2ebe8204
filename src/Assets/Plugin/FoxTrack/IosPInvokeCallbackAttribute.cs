/*
 * An attribute that takes a Type and keeps nothing from it.
 */
using System;

namespace Galtavex {

public sealed class MonoPInvokeCallbackAttribute : Attribute
{
	public MonoPInvokeCallbackAttribute(Type type) {}
}

}
