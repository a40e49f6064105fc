/*
 * FullSerializer converter that stores Bounds as its center and size vectors only; min, max and
 * extents follow from those two when read back. Each member's result is added to one fsResult, so
 * both members are attempted even if one fails.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FullSerializer.Internal.DirectConverters
{
    public class Bounds_DirectConverter : fsDirectConverter<Bounds>
    {
        protected override fsResult DoSerialize(Bounds model, Dictionary<string, fsData> serialized)
        {
            var result = fsResult.Success;

            result += SerializeMember(serialized, "center", model.center);
            result += SerializeMember(serialized, "size", model.size);

            return result;
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref Bounds model)
        {
            var result = fsResult.Success;

            var center = model.center;
            result += DeserializeMember(data, "center", out center);
            model.center = center;

            var size = model.size;
            result += DeserializeMember(data, "size", out size);
            model.size = size;

            return result;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            // Bounds is a struct, so the default zero box is the starting value that DoDeserialize
            // overwrites through ref.
            return default(Bounds);
        }
    }
}
