/*
 * Compiles script source into a code object without parsing it, and the resulting code creates no
 * scope and returns null when run. The language context hands every source unit to that code type
 * unchanged.
 */
#region Using Directives

using System.Collections.Generic;
using Microsoft.Scripting;
using Microsoft.Scripting.Runtime;

#endregion

class ScriptLanguageContext : LanguageContext
{
    public ScriptLanguageContext(ScriptDomainManager manager, IDictionary<string, object> options)
        : base(manager)
    {
    }

    /// <summary>
    /// The compiler options and error sink are not used, so no compile errors are ever reported
    /// from here.
    /// </summary>
    public override ScriptCode CompileSourceCode(SourceUnit sourceUnit, CompilerOptions options, ErrorSink errorSink)
    {
        return new CompiledScriptCode(sourceUnit);
    }
}

class CompiledScriptCode : ScriptCode
{
    public CompiledScriptCode(SourceUnit sourceUnit)
        : base(sourceUnit)
    {
    }

    public override Scope CreateScope()
    {
        return null;
    }

    public override object Run(Scope scope)
    {
        return null;
    }
}
