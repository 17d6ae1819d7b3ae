/*
 * Declares eight assembly-level marker attributes, and each one may appear several times on one
 * assembly. Each constructor takes a string and drops it. The value therefore lives only in
 * assembly metadata, where CustomAttributeData can read it; the attribute instance itself holds
 * nothing.
 */
using System;

/// <summary>
/// With AttributeTargets.Assembly the compiler rejects this attribute on types or members, and the
/// same rule holds for the seven attributes below.
/// </summary>
[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
internal class AssemblyTagAttribute : Attribute {
	public AssemblyTagAttribute(string value) {
	}
}

[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
internal class AssemblyNoteAttribute : Attribute {
	public AssemblyNoteAttribute(string value) {
	}
}

[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
internal class AssemblyAliasAttribute : Attribute {
	public AssemblyAliasAttribute(string value) {
	}
}

[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
internal class AssemblyOwnerAttribute : Attribute {
	public AssemblyOwnerAttribute(string value) {
	}
}

[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
internal class AssemblyBuildTagAttribute : Attribute {
	public AssemblyBuildTagAttribute(string value) {
	}
}

[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
internal class AssemblyBuildInfoAttribute : Attribute {
	public AssemblyBuildInfoAttribute(string value) {
	}
}

[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
internal class AssemblyFlagAttribute : Attribute {
	public AssemblyFlagAttribute(string value) {
	}
}

[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
internal class AssemblyMarkerAttribute : Attribute {
	public AssemblyMarkerAttribute(string value) {
	}
}
