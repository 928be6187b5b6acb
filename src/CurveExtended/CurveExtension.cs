/*
 * Recomputes AnimationCurve key tangents from per-key tangent modes that are packed into
 * Keyframe's m_TangentMode field, which KeyframeUtil reads and writes by reflection. Within that
 * integer, bit 0 marks broken tangents, bits 1–2 hold the left mode and bits 3–4 hold the right
 * mode. UpdateAllLinearTangents walks every key. For each key, linear sides get the slope toward
 * their neighbour, and smooth sides are recomputed by Unity. GetNew builds a key with both modes
 * set, and stepped sides are given infinite tangents.
 */
using UnityEngine;
using System.Reflection;

namespace CurveExtended
{
    public static class CurveExtension
    {
        public static void UpdateAllLinearTangents(this AnimationCurve curve)
        {
            // Only tangents are rewritten, and no key's time or value changes, so each linear
            // slope is the same whatever order the keys are processed in.
            for (int i = 0; i < curve.keys.Length; i++)
            {
                UpdateTangentsFromMode(curve, i);
            }
        }

        public static void UpdateTangentsFromMode(AnimationCurve curve, int index)
        {
            // An index outside the curve is ignored silently.
            if (index < 0 || index >= curve.length)
            {
                return;
            }

            Keyframe key = curve[index];

            // The first key has no left neighbour, so its in-tangent is left unchanged; the same
            // holds for the last key's out-tangent below.
            if (KeyframeUtil.GetKeyTangentMode(key, 0) == TangentMode.Linear && index >= 1)
            {
                key.inTangent = CalculateLinearTangent(curve, index, index - 1);
                // Keyframe is a struct copy, so MoveKey writes it back. The time is unchanged, so
                // the key keeps its index.
                curve.MoveKey(index, key);
            }

            if (KeyframeUtil.GetKeyTangentMode(key, 1) == TangentMode.Linear && index + 1 < curve.length)
            {
                key.outTangent = CalculateLinearTangent(curve, index, index + 1);
                curve.MoveKey(index, key);
            }

            // A smooth mode on either side makes SmoothTangents with weight 0 recompute both of
            // the key's tangents.
            if (KeyframeUtil.GetKeyTangentMode(key, 0) == TangentMode.Smooth || KeyframeUtil.GetKeyTangentMode(key, 1) == TangentMode.Smooth)
            {
                curve.SmoothTangents(index, 0);
            }
        }

        /// <summary>
        /// Returns the slope between two keys. For example, a key at (time 2, value 5) and its
        /// neighbour at (1, 1) give (5 − 1) / (2 − 1) = 4.
        /// </summary>
        static float CalculateLinearTangent(AnimationCurve curve, int index, int toIndex)
        {
            return (curve[index].value - curve[toIndex].value) / (curve[index].time - curve[toIndex].time);
        }
    }


    public class KeyframeUtil
    {

        public static Keyframe GetNew(float time, float value, TangentMode leftAndRight)
        {
            return GetNew(time, value, leftAndRight, leftAndRight);
        }
        public static Keyframe GetNew(float time, float value, TangentMode left, TangentMode right)
        {
            // The key is boxed once so every reflective SetValue changes the same boxed struct.
            // Unboxing below then copies out the result.
            object boxed = new Keyframe(time, value);
            SetKeyBroken(boxed, true);
            SetKeyTangentMode(boxed, 0, left);
            SetKeyTangentMode(boxed, 1, right);
            Keyframe keyframe = (Keyframe)boxed;
            if (left == TangentMode.Stepped)
            {
                // An infinite tangent makes Unity hold the value and then jump, which gives the
                // stepped shape.
                keyframe.inTangent = Mathf.Infinity;
            }

            if (right == TangentMode.Stepped)
            {
                keyframe.outTangent = Mathf.Infinity;
            }

            return keyframe;
        }

        public static void SetKeyTangentMode(object keyframe, int leftRight, TangentMode mode)
        {
            System.Type type = typeof(Keyframe);
            FieldInfo fi = type.GetField("m_TangentMode", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            int tangentMode = (int)fi.GetValue(keyframe);
            if (leftRight == 0)
            {  //left
                // Mask 6 clears bits 1–2 and then places the left mode there. For example, 7 with
                // Linear becomes (7 & ~6) | (2 << 1) = 5.
                tangentMode &= ~6;
                tangentMode |= ((int)mode) << 1;
            }
            else
            {    //right
                // Mask 24 clears bits 3–4; for example, Linear becomes 2 << 3 = 16.
                tangentMode &= ~24;
                tangentMode |= ((int)mode) << 3;
            }
            fi.SetValue(keyframe, tangentMode);

            // Reads the mode back through the mask and logs when it differs from the one
            // requested.
            if (GetKeyTangentMode(tangentMode, leftRight) != mode)
            {
                Debug.Log("bug");
            }
        }

        public static TangentMode GetKeyTangentMode(int tangentMode, int leftRight)
        {
            if (leftRight == 0)
            {  //left
                // For example, 5 & 6 = 4, and 4 >> 1 = 2, which is Linear.
                return (TangentMode)((tangentMode & 6) >> 1);
            }
            else
            {    //right
                return (TangentMode)((tangentMode & 24) >> 3);
            }
        }

        public static TangentMode GetKeyTangentMode(Keyframe keyframe, int leftRight)
        {
            System.Type type = typeof(Keyframe);
            FieldInfo fi = type.GetField("m_TangentMode", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            int tangentMode = (int)fi.GetValue(keyframe);
            return GetKeyTangentMode(tangentMode, leftRight);
        }

        public static void SetKeyBroken(object keyframe, bool broken)
        {
            System.Type type = typeof(Keyframe);
            FieldInfo fi = type.GetField("m_TangentMode", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            int tangentMode = (int)fi.GetValue(keyframe);
            if (broken)
            {
                // Bit 0 flags the key's tangents as broken, so the left and right tangents are
                // kept independent.
                tangentMode |= 1;
            }
            else
            {
                tangentMode &= ~1;
            }

            fi.SetValue(keyframe, tangentMode);
        }
    }
}
