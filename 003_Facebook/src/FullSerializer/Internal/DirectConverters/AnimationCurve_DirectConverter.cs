/*
 * FullSerializer converter that stores an AnimationCurve as three named members: keys and the pre
 * and post wrap modes. Deserialize starts from the model's current values and adds each member's
 * result to one fsResult, so every member is attempted even after one fails. Both directions use
 * the same member names, which must match for stored data to read back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FullSerializer.Internal.DirectConverters
{
    public class AnimationCurve_DirectConverter : fsDirectConverter<AnimationCurve>
    {
        protected override fsResult DoSerialize(AnimationCurve model, Dictionary<string, fsData> serialized)
        {
            var result = fsResult.Success;

            result += SerializeMember(serialized, "keys", model.keys);
            result += SerializeMember(serialized, "preWrapMode", model.preWrapMode);
            result += SerializeMember(serialized, "postWrapMode", model.postWrapMode);

            return result;
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref AnimationCurve model)
        {
            var result = fsResult.Success;

            var keys = model.keys;
            result += DeserializeMember(data, "keys", out keys);
            model.keys = keys;

            var preWrapMode = model.preWrapMode;
            result += DeserializeMember(data, "preWrapMode", out preWrapMode);
            model.preWrapMode = preWrapMode;

            var postWrapMode = model.postWrapMode;
            result += DeserializeMember(data, "postWrapMode", out postWrapMode);
            model.postWrapMode = postWrapMode;

            return result;
        }

        /// <summary>
        /// A new empty curve, whose members DoDeserialize then fills.
        /// </summary>
        public override object CreateInstance(fsData data, Type storageType)
        {
            return new AnimationCurve();
        }
    }
}
