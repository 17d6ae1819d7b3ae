// Stand-in for the Exchange reader's entity layer: an Exchange entity is a handle to the component
// tree node it stands for (model file, product occurrence, part, set, geometry). The handle table is
// the stand-in's own; the entity calls only name, tag, hold data for, create, link and unlink tree nodes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace HPS
{
    public static partial class Exchange
    {
        public static partial class Entity
        {
            private const string NameMetadata = "Name";

            /// <summary>The entity handle of the component (given one on first use; null gives IntPtr.Zero).</summary>
            public static IntPtr Of(HPS.Component in_component)
            {
                if (in_component == null) return IntPtr.Zero;
                if (in_component.entity == IntPtr.Zero) in_component.entity = Native.New(in_component);
                return in_component.entity;
            }

            /// <summary>The component an entity handle stands for, or null for an unknown handle.</summary>
            public static HPS.Component Get(IntPtr in_entity) => Native.Get(in_entity) as HPS.Component;

            public static HPS.Component.ComponentType GetComponentType(IntPtr in_entity) => Get(in_entity)?.type ?? HPS.Component.ComponentType.None;

            public static bool GetName(IntPtr in_entity, out string out_name)
            {
                var component = Get(in_entity);
                out_name = component == null ? null
                    : component.metadata.TryGetValue(NameMetadata, out var name) ? name.value as string : component.GetName();
                return component != null;
            }

            public static bool SetName(IntPtr in_entity, string in_name)
            {
                var component = Get(in_entity);
                if (component == null) return false;
                component.metadata[NameMetadata] = new StringMetadata(NameMetadata, in_name);
                return true;
            }

            /// <summary>Stores a named text attribute on the entity (kept as the component's metadata).</summary>
            public static bool SetAttribute(IntPtr in_entity, string in_name, string in_value)
            {
                var component = Get(in_entity);
                if (component == null) return false;
                component.metadata[in_name] = new StringMetadata(in_name, in_value);
                return true;
            }

            public static bool GetAttribute(IntPtr in_entity, string in_name, out string out_value)
            {
                var component = Get(in_entity);
                out_value = component != null && component.metadata.TryGetValue(in_name, out var value) ? value.value as string : null;
                return out_value != null;
            }

            /// <summary>The entity's text attributes (name and value) in the order they were stored.</summary>
            public static KeyValuePair<string, string>[] GetAttributes(IntPtr in_entity) =>
                Get(in_entity)?.metadata.Values.Where(m => m.value is string).Select(m => new KeyValuePair<string, string>(m.name, (string)m.value)).ToArray()
                ?? new KeyValuePair<string, string>[0];

            /// <summary>
            /// The data a reader stored for the entity (e.g. an annotation's values), null when it
            /// stored none; the stand-in reads no file, so it stores none.
            /// </summary>
            public static object GetData(IntPtr in_entity) => null;

            /// <summary>Makes a new entity of the type, named, under the owner when one is given.</summary>
            public static IntPtr Create(HPS.Component.ComponentType in_type, string in_name, IntPtr in_owner)
            {
                var entity = Of(new HPS.Component { type = in_type });
                SetName(entity, in_name);
                if (in_owner != IntPtr.Zero && !Link(in_owner, entity)) return IntPtr.Zero;
                return entity;
            }

            /// <summary>Puts the child under the owner; false when either handle is unknown.</summary>
            public static bool Link(IntPtr in_owner, IntPtr in_child)
            {
                HPS.Component owner = Get(in_owner), child = Get(in_child);
                if (owner == null || child == null) return false;
                if (!owner.children.Contains(child)) owner.children.Add(child);
                if (!child.owners.Contains(owner)) child.owners.Add(owner);
                return true;
            }

            /// <summary>Takes the child from under the owner; false when it was not there.</summary>
            public static bool Unlink(IntPtr in_owner, IntPtr in_child)
            {
                HPS.Component owner = Get(in_owner), child = Get(in_child);
                if (owner == null || child == null || !owner.children.Remove(child)) return false;
                child.owners.Remove(owner);
                return true;
            }

            public static IntPtr[] GetChildren(IntPtr in_entity) => Get(in_entity)?.children.Select(Of).ToArray() ?? new IntPtr[0];

            public static IntPtr[] GetOwners(IntPtr in_entity) => Get(in_entity)?.owners.Select(Of).ToArray() ?? new IntPtr[0];

            /// <summary>Frees the handle; the component stays for those holding it.</summary>
            public static void Delete(IntPtr in_entity)
            {
                var component = Get(in_entity);
                if (component == null) return;
                foreach (var owner in component.owners.ToArray()) Unlink(Of(owner), in_entity);
                Native.Free(in_entity);
                component.entity = IntPtr.Zero;
            }
        }
    }
}
