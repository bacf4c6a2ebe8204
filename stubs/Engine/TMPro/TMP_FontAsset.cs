// Stand-in for TextMesh Pro's TMP_FontAsset (plug-in host, not rebuilt): material and fallback list; every printable non-emoji character counts as present.
using System.Collections.Generic;
using UnityEngine;

namespace TMPro
{
    public abstract class TMP_Asset : ScriptableObject
    {
        public Material material;
    }

    public class TMP_FontAsset : TMP_Asset
    {
        public List<TMP_FontAsset> fallbackFontAssets = new List<TMP_FontAsset>();

        public bool HasCharacter(char character, bool searchFallbacks = false, bool tryAddCharacter = false)
        {
            return !char.IsControl(character) && !char.IsSurrogate(character);
        }
    }
}
