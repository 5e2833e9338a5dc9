using System;

namespace Microsoft.CodeAnalysis
{
#pragma warning disable CA1050 // Declare types in namespaces
#pragma warning disable CA1064 // Exceptions should be public
	/// <summary>
	/// This type is declared by the compiler when embedding source files. It should not be added by user code.
	/// </summary>
	/// <remarks>
	/// On .NET, you can use the System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverageAttribute type instead to mark 
	/// the declarations you do not want code coverage information for.
	/// </remarks>
	internal sealed class EmbeddedAttribute : Attribute
	{
	}
#pragma warning restore CA1050 // Declare types in namespaces
#pragma warning restore CA1064 // Exceptions should be public
}
