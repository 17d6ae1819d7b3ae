using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;

/// <summary>
/// Builds a DynamicMethod from a serialized spec. It fills in the locals, the IL body and the
/// exception clauses through DynamicILInfo.
/// </summary>
internal sealed class DynamicMethodEmitter
{
    private System.Reflection.Module module;
    private MethodBase sourceMethod;
    private Type ownerType;
    private Type returnType;
    private Type[] parameterTypes;

    public Type ReturnType
    {
        get
        {
            return returnType;
        }
    }

    public Type[] ParameterTypes
    {
        get
        {
            return parameterTypes;
        }
    }

    public DynamicMethodEmitter(System.Reflection.Module module, MethodBase sourceMethod)
    {
        this.module = module;
        this.sourceMethod = sourceMethod;
    }

    internal DynamicMethod Build(DynamicMethodSpec spec)
    {
        // With a source method, the name and signature come from reflection and override what the
        // spec holds. Otherwise they are resolved from the spec's type references.
        if (sourceMethod != null)
        {
            spec.x = sourceMethod.Name;
            spec.isInlined = true;
            ownerType = sourceMethod.DeclaringType;

            var methodInfo = sourceMethod as MethodInfo;
            if (methodInfo != null)
            {
                returnType = methodInfo.ReturnType;
            }

            var parameters = sourceMethod.GetParameters();
            parameterTypes = new Type[parameters.Length];
            for (int index = 0; index < parameters.Length; index++)
            {
                parameterTypes[index] = parameters[index].ParameterType;
            }
        }
        else
        {
            ownerType = TypeResolver.az(spec.ad, null);
            returnType = TypeResolver.az(spec.ab, null);
            parameterTypes = TypeResolver.bb(spec.aa, null);
        }

        Type[] signatureTypes = null;
        if (spec.IsStatic)
        {
            signatureTypes = parameterTypes;
        }
        else
        {
            // Instance methods get the owner type as a leading explicit 'this' parameter. Example:
            // two parameters become three signature types.
            signatureTypes = new Type[parameterTypes.Length + 1];
            signatureTypes[0] = ownerType;
            if (parameterTypes.Length != 0)
            {
                Array.Copy(parameterTypes, 0, signatureTypes, 1, parameterTypes.Length);
            }
        }

        var method = CreateMethod(spec.x, returnType, signatureTypes, ownerType);
        // Set before the body is written; InitLocals controls zero-initialisation of the locals.
        method.InitLocals = spec.IsInitLocals;

        DynamicILInfo info = method.GetDynamicILInfo();
        SignatureHelper localSignature = SignatureHelper.GetLocalVarSigHelper();
        // The order of locals must match the local indices used by the serialized IL.
        for (int index = 0; index < spec.localVariables.Length; index++)
        {
            Type localType = TypeResolver.az(spec.localVariables[index], spec);
            localSignature.AddArgument(localType);
        }

        byte[] signature = localSignature.GetSignature();
        info.SetLocalSignature(signature);

        MemoryStream stream = new MemoryStream();
        var writer = new BinaryWriter(stream);
        try
        {
            spec.bodyWriter.aj(spec, writer, info);
            if (spec.exceptionHandlers.Length != 0)
            {
                // Rounds the stream position up to a 4-byte boundary, as the exception section
                // must be aligned after the code. Example: 13 becomes 16.
                stream.Position += 3;
                stream.Position &= -4;
                byte[] exceptions = BuildExceptionSection(info, spec.exceptionHandlers, spec.IsVirtual);
                info.SetExceptions(exceptions);
            }

            byte[] code = stream.ToArray();
            info.SetCode(code, spec.maxStack);
        }
        finally
        {
            if (writer != null)
            {
                writer.Dispose();
            }
        }

        return method;
    }

    /// <summary>
    /// Writes a method data section. The small form (flag 1) has 12-byte clauses and a one-byte
    /// size; the fat form (flag 65) has 24-byte clauses and a three-byte size.
    /// </summary>
    private static byte[] BuildExceptionSection(DynamicILInfo info, ExceptionHandler[] handlers, bool useFatFormat)
    {
        var bytes = new MemoryStream();
        var writer = new BinaryWriter(bytes);

        try
        {
            // With 21 clauses the small size would be 21*12+2 = 254. The limit keeps the size
            // within one byte and leaves room below 255.
            if (handlers.Length < 21 && !useFatFormat)
            {
                writer.Write((byte)1);
                writer.Write((byte)(handlers.Length * 12 + 2));
                // Two reserved bytes complete the 4-byte header in the small form.
                writer.Write(new byte[2]);

                foreach (ExceptionHandler handler in handlers)
                {
                    WriteSmallClause(info, writer, handler);
                }
            }
            else
            {
                writer.Write((byte)65);
                // Example: 3 handlers give 3*24+4 = 76 bytes, written little-endian across three
                // bytes.
                int dataSize = handlers.Length * 24 + 4;
                writer.Write((byte)(dataSize & 255));
                writer.Write((byte)((dataSize >> 8) & 255));
                writer.Write((byte)((dataSize >> 16) & 255));

                foreach (ExceptionHandler handler in handlers)
                {
                    WriteFatClause(info, writer, handler);
                }
            }

            var result = bytes.ToArray();
            return result;
        }
        finally
        {
            if (writer != null)
            {
                writer.Dispose();
            }
        }
    }

    private static void WriteSmallClause(DynamicILInfo info, BinaryWriter writer, ExceptionHandler handler)
    {
        // Small clause field widths are fixed: 16-bit flags, 16-bit try offset, 8-bit try length,
        // 16-bit handler offset, 8-bit handler length.
        writer.Write((ushort)handler.a);
        writer.Write((ushort)handler.b);
        writer.Write((byte)handler.c);
        writer.Write((ushort)handler.d);
        writer.Write((byte)handler.e);
        WriteClassTokenOrFilter(info, writer, handler);
    }

    private static void WriteFatClause(DynamicILInfo info, BinaryWriter writer, ExceptionHandler handler)
    {
        writer.Write((uint)handler.a);
        writer.Write((uint)handler.b);
        writer.Write((uint)handler.c);
        writer.Write((uint)handler.d);
        writer.Write((uint)handler.e);
        WriteClassTokenOrFilter(info, writer, handler);
    }

    /// <summary>
    /// The last four bytes of each clause hold the filter offset when the kind is Read, zero for
    /// other non-None kinds, and otherwise a catch-type token.
    /// </summary>
    private static void WriteClassTokenOrFilter(DynamicILInfo info, BinaryWriter writer, ExceptionHandler handler)
    {
        AccessFlags kind = handler.a;
        if (kind != AccessFlags.None)
        {
            if (kind == AccessFlags.Read)
            {
                writer.Write((uint)handler.g);
                return;
            }

            writer.Write(0);
            return;
        }

        // Tokens must come from the same DynamicILInfo that receives the code, or they will not
        // resolve.
        var token = (uint)info.GetTokenFor(TypeResolver.az(handler.f, null).TypeHandle);
        writer.Write(token);
    }

    private DynamicMethod CreateMethod(string name, Type returnType, Type[] signatureTypes, Type owner)
    {
        // Without an owner, the method is anonymous-hosted in the module and skips JIT visibility
        // checks.
        if (owner == null)
        {
            return new DynamicMethod
                (name,
                returnType,
                signatureTypes,
                module,
                true);
        }

        // Attaching to the owner type lets the body reach that type's members. Visibility checks
        // stay on here.
        return new DynamicMethod
            (
              name,
              MethodAttributes.FamANDAssem | MethodAttributes.Static | MethodAttributes.Family,
              CallingConventions.Standard,
              returnType,
              signatureTypes,
              owner,
              false);
    }
}

internal sealed class DynamicMethodSpec : MethodSpecBase
{
    public MethodFlags flags;
    public LocalVariableSpec[] localVariables;
    public ExceptionHandler[] exceptionHandlers;
    public int maxStack;
    public long initialOffset;
    public object owner;
    public object context;
    public string moduleName;
    public bool isInlined;
    public bool isSecure;
    public string description;
    internal MethodBodyWriter bodyWriter;

    internal System.Reflection.MethodBase method;

    /// <summary>
    /// Each Is* property is a single bit in flags. The setters only toggle that bit and leave the
    /// others unchanged.
    /// </summary>
    public bool IsVirtual
    {
        get
        {
            return (this.flags & MethodFlags.j) == MethodFlags.j;
        }
        set
        {
            if (value)
            {
                this.flags |= MethodFlags.j;
            }
            else
            {
                this.flags &= ~MethodFlags.j;
            }
        }
    }

    public bool IsInitLocals
    {
        get
        {
            return (this.flags & MethodFlags.k) == MethodFlags.k;
        }
        set
        {
            if (value)
            {
                this.flags |= MethodFlags.k;
            }
            else
            {
                this.flags &= ~MethodFlags.k;
            }
        }
    }

    public bool IsStatic
    {
        get
        {
            return (this.flags & MethodFlags.i) == MethodFlags.i;
        }
        set
        {
            if (value)
            {
                this.flags |= MethodFlags.i;
            }
            else
            {
                this.flags &= ~MethodFlags.i;
            }
        }
    }

    public bool IsFinal
    {
        get
        {
            return (this.flags & MethodFlags.m) == MethodFlags.m;
        }
        set
        {
            if (value)
            {
                this.flags |= MethodFlags.m;
            }
            else
            {
                this.flags &= ~MethodFlags.m;
            }
        }
    }

    public bool IsAbstract
    {
        get
        {
            return (this.flags & MethodFlags.n) == MethodFlags.n;
        }
        set
        {
            if (value)
            {
                this.flags |= MethodFlags.n;
            }
            else
            {
                this.flags &= ~MethodFlags.n;
            }
        }
    }

    public bool IsPublic
    {
        get
        {
            return (this.flags & MethodFlags.l) == MethodFlags.l;
        }
        set
        {
            if (value)
            {
                this.flags |= MethodFlags.l;
            }
            else
            {
                this.flags &= ~MethodFlags.l;
            }
        }
    }

    public DynamicMethodSpec(string name) : base(name)
    {
        // Default evaluation-stack depth, used when the spec does not supply a larger one.
        this.maxStack = 8;
    }
}
