// Stand-in for DOTween (DG.Tweening.Core): how each value type moves from its start to its end.
using System;
using UnityEngine;

namespace DG.Tweening.Core
{
    internal static class TweenLerp
    {
        // The eased part is exactly 1 only at the end, where the end value is given as it is.
        public static float Float(float fStart, float fEnd, float fEased)
        {
            return fEased == 1f ? fEnd : fStart + (fEnd - fStart) * fEased;
        }

        public static float SnappedFloat(float fStart, float fEnd, float fEased)
        {
            return (float)Math.Round(Float(fStart, fEnd, fEased));
        }

        public static int Int(int nStart, int nEnd, float fEased)
        {
            return fEased == 1f ? nEnd : (int)Math.Round(nStart + (nEnd - nStart) * (double)fEased);
        }

        public static Vector3 Vector(Vector3 vecStart, Vector3 vecEnd, float fEased)
        {
            if (fEased == 1f)
            {
                return vecEnd;
            }
            return new Vector3(Float(vecStart.x, vecEnd.x, fEased), Float(vecStart.y, vecEnd.y, fEased), Float(vecStart.z, vecEnd.z, fEased));
        }

        public static Vector3 SnappedVector(Vector3 vecStart, Vector3 vecEnd, float fEased)
        {
            Vector3 vec = Vector(vecStart, vecEnd, fEased);
            return new Vector3((float)Math.Round(vec.x), (float)Math.Round(vec.y), (float)Math.Round(vec.z));
        }

        /// <summary>Euler angles turned the shortest way round on each axis.</summary>
        public static Vector3 Angles(Vector3 vecStart, Vector3 vecEnd, float fEased)
        {
            return new Vector3(vecStart.x + ShortestTurn(vecStart.x, vecEnd.x) * fEased,
                               vecStart.y + ShortestTurn(vecStart.y, vecEnd.y) * fEased,
                               vecStart.z + ShortestTurn(vecStart.z, vecEnd.z) * fEased);
        }

        /// <summary>
        /// A punch: the value swings from its start towards start + punch and back, nVibrato times,
        /// weaker each swing, and ends where it started. fElasticity (0..1) is how far it swings past
        /// the start on the way back.
        /// </summary>
        public static Func<Vector3, Vector3, float, Vector3> Punch(Vector3 vecPunch, int nVibrato, float fElasticity)
        {
            float fBack = Math.Clamp(fElasticity, 0f, 1f);
            int nSwings = Math.Max(1, nVibrato);
            return (vecStart, vecUnused, fEased) =>
            {
                if (fEased >= 1f || fEased <= 0f)
                {
                    return vecStart;
                }
                float fWave = (float)Math.Sin(fEased * nSwings * Math.PI);
                if (fWave < 0f)
                {
                    fWave *= fBack;
                }
                float fStrength = fWave * (1f - fEased);
                return new Vector3(vecStart.x + vecPunch.x * fStrength, vecStart.y + vecPunch.y * fStrength, vecStart.z + vecPunch.z * fStrength);
            };
        }

        private static float ShortestTurn(float fFrom, float fTo)
        {
            float fTurn = (fTo - fFrom) % 360f;
            if (fTurn > 180f)
            {
                fTurn -= 360f;
            }
            else if (fTurn < -180f)
            {
                fTurn += 360f;
            }
            return fTurn;
        }
    }
}
