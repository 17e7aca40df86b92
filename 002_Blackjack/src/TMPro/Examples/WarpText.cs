/*
 * Bends the characters of a TextMeshPro label along an arc: each character is lifted by the arc's
 * height at its middle and turned to follow the arc's slope, the middle of the text rising
 * curveScale above its ends. The mesh is rebuilt whenever the text changes, so callers set the text
 * first and then call ApplyTextWarp.
 */
using UnityEngine;

namespace TMPro.Examples
{
    public class WarpText : MonoBehaviour
    {
        [SerializeField] private float curveScale = 10f;

        public void ApplyTextWarp()
        {
            TMP_Text textComponent = GetComponent<TMP_Text>();
            textComponent.ForceMeshUpdate();

            TMP_TextInfo textInfo = textComponent.textInfo;
            int characterCount = textInfo.characterCount;
            if (characterCount == 0)
            {
                return;
            }

            // The horizontal extent of the visible characters gives the ends of the arc.
            float minX = float.MaxValue;
            float maxX = float.MinValue;
            for (int i = 0; i < characterCount; i++)
            {
                TMP_CharacterInfo charInfo = textInfo.characterInfo[i];
                if (!charInfo.isVisible)
                {
                    continue;
                }
                Vector3[] vertices = textInfo.meshInfo[charInfo.materialReferenceIndex].vertices;
                minX = Mathf.Min(minX, vertices[charInfo.vertexIndex].x);
                maxX = Mathf.Max(maxX, vertices[charInfo.vertexIndex + 2].x);
            }

            float halfWidth = (maxX - minX) / 2f;
            if (halfWidth <= 0f)
            {
                return;
            }
            float centerX = minX + halfWidth;

            for (int i = 0; i < characterCount; i++)
            {
                TMP_CharacterInfo charInfo = textInfo.characterInfo[i];
                if (!charInfo.isVisible)
                {
                    continue;
                }

                int vertexIndex = charInfo.vertexIndex;
                Vector3[] vertices = textInfo.meshInfo[charInfo.materialReferenceIndex].vertices;

                // Arc y = curveScale * (1 - t^2), t going from -1 at the left end to 1 at the right.
                float midX = (vertices[vertexIndex].x + vertices[vertexIndex + 2].x) / 2f;
                float t = (midX - centerX) / halfWidth;
                float lift = curveScale * (1f - t * t);
                float slope = -2f * curveScale * t / halfWidth;
                float cos = 1f / Mathf.Sqrt(1f + slope * slope);
                float sin = slope * cos;

                for (int j = 0; j < 4; j++)
                {
                    float x = vertices[vertexIndex + j].x - midX;
                    float y = vertices[vertexIndex + j].y - charInfo.baseLine;
                    vertices[vertexIndex + j] = new Vector3(
                        midX + x * cos - y * sin,
                        charInfo.baseLine + lift + x * sin + y * cos,
                        vertices[vertexIndex + j].z);
                }
            }

            textComponent.UpdateVertexData();
        }
    }
}
