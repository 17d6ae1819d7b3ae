using System;
using System.Collections.Generic;
using System.Linq;
using HPS;

namespace SpinFire.Exchange.Utilities
{
    /// <summary>Whether an Exchange body model is a solid (closed) or an open shell.</summary>
    public enum BodyType { Unknown, Solid, OpenShell }

    /// <summary>
    /// Tells solids from open shells among Exchange B-rep models by the shells drawn for them: a
    /// model is a solid when every edge of its faces is shared by exactly two faces.
    /// </summary>
    public static class ExchangeBRepUtilities
    {
        public static bool ModelIsSolid(IntPtr model, out BodyType bodyType)
        {
            var shells = GetShells(model).ToList();
            bodyType = shells.Count == 0 ? BodyType.Unknown : shells.All(IsClosed) ? BodyType.Solid : BodyType.OpenShell;
            return bodyType == BodyType.Solid;
        }

        /// <summary>The shells drawn for the model: those among its keys and those in its segments.</summary>
        internal static IEnumerable<ShellKey> GetShells(IntPtr model)
        {
            var component = HPS.Exchange.Entity.Get(model);
            if (component == null)
            {
                yield break;
            }
            foreach (var key in component.GetKeys())
            {
                if (key.Type() == HPS.Type.ShellKey)
                {
                    yield return new ShellKey(key);
                }
                else if (key.Type() == HPS.Type.SegmentKey)
                {
                    new SegmentKey(key).Find(Search.Type.Shell, Search.Space.SegmentTree, out var results);
                    for (var iterator = results.GetIterator(); iterator.IsValid(); iterator.Next())
                    {
                        yield return new ShellKey(iterator.GetItem());
                    }
                }
            }
        }

        /// <summary>True when each edge of the shell's faces (holes included) is used by exactly two faces.</summary>
        internal static bool IsClosed(ShellKey shell)
        {
            if (!shell.ShowFacelist(out var facelist) || facelist.Length == 0)
            {
                return false;
            }
            var edgeUses = new Dictionary<(int, int), int>();
            for (var at = 0; at < facelist.Length;)
            {
                var count = Math.Abs(facelist[at]);
                for (var corner = 0; corner < count; corner++)
                {
                    int first = facelist[at + 1 + corner], second = facelist[at + 1 + (corner + 1) % count];
                    var edge = first < second ? (first, second) : (second, first);
                    edgeUses[edge] = edgeUses.TryGetValue(edge, out var uses) ? uses + 1 : 1;
                }
                at += count + 1;
            }
            return edgeUses.Values.All(uses => uses == 2);
        }
    }

    /// <summary>Tells solids from open shells among Exchange polygonal B-rep models (as ExchangeBRepUtilities does).</summary>
    public static class ExchangePolyBRepUtilities
    {
        public static bool PolyBrepModelIsSolid(IntPtr model, out BodyType bodyType) => ExchangeBRepUtilities.ModelIsSolid(model, out bodyType);
    }
}
