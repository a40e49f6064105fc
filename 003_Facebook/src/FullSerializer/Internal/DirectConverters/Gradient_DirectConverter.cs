/*
 * FullSerializer converter that stores a Gradient as its alpha and colour key arrays, and reads
 * them back in the same order into the new Gradient from CreateInstance. Each member's result is
 * added to one fsResult, so both are attempted even if one fails. The gradient mode is not stored,
 * so a read-back gradient keeps whatever mode new Gradient() starts with.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FullSerializer.Internal.DirectConverters
{
    public class Gradient_DirectConverter : fsDirectConverter<Gradient>
    {
        protected override fsResult DoSerialize(Gradient model, Dictionary<string, fsData> serialized)
        {
            var result = fsResult.Success;

            result += SerializeMember(serialized, "alphaKeys", model.alphaKeys);
            result += SerializeMember(serialized, "colorKeys", model.colorKeys);

            return result;
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref Gradient model)
        {
            var result = fsResult.Success;

            var alphaKeys = model.alphaKeys;
            result += DeserializeMember(data, "alphaKeys", out alphaKeys);
            model.alphaKeys = alphaKeys;

            var colorKeys = model.colorKeys;
            result += DeserializeMember(data, "colorKeys", out colorKeys);
            model.colorKeys = colorKeys;

            return result;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            return new Gradient();
        }
    }
}
