/*
 * Text-rendering benchmark that spawns NumberOfNPC objects at the world origin, each showing a
 * yellow "@" at size 96. A SpawnType of 0 uses TextMeshPro components; any other value uses legacy
 * TextMesh with TheFont.
 */
using UnityEngine;
using TMPro;

namespace TMPro.Examples
{    
    public class Benchmark03 : MonoBehaviour
    {
        /// <summary>
        /// Only zero selects TextMeshPro; every other value takes the TextMesh branch.
        /// </summary>
        public int SpawnType;
        public int NumberOfNPC = 12;
        /// <summary>
        /// Needed only by the TextMesh branch, which uses both the font and its material.
        /// </summary>
        public Font TheFont;
        
        void Awake()
        {
        }

        // Start is called before the first frame update
        void Start()
        {
            // All objects share the same position, so they overlap completely.
            for (int i = 0; i < NumberOfNPC; i++)   
            {
                if (SpawnType == 0)
                {
                    // TextMeshPro - Standard Mode
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);
   
                    TextMeshPro textMeshPro = go.AddComponent<TextMeshPro>();
                    textMeshPro.alignment = TextAlignmentOptions.Center;
 
                    textMeshPro.fontSize = 96f;
                    textMeshPro.text = "@";
                    textMeshPro.color = new Color32(255, 255, 0, 255);
                }
                else
                {
                    // TextMesh
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);
                    
                    TextMesh textMesh = go.AddComponent<TextMesh>();

                    // The renderer's material is set from the font as well as the font itself, so
                    // the TextMesh draws with that font's material.
                    go.GetComponent<Renderer>().sharedMaterial = TheFont.material;

                    textMesh.font = TheFont;
                    textMesh.anchor = TextAnchor.MiddleCenter;
                    textMesh.fontSize = 96;
                    textMesh.color = new Color32(255, 255, 0, 255);
                    textMesh.text = "@";
                }
            }
        }

    }
}
