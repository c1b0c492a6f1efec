/*
 * Creates and caches one material per shader name for the image effects, so repeated requests for
 * the same shader share a single Material. Dispose passes every cached material to
 * GraphicsUtils.Destroy and empties the cache, after which Get builds fresh materials again.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.PostProcessing
{
    public sealed class MaterialFactory : IDisposable
    {
        Dictionary<string, Material> m_Materials;

        public MaterialFactory()
        {
            m_Materials = new Dictionary<string, Material>();
        }

        public Material Get(string shaderName)
        {
            Material material;

            if (!m_Materials.TryGetValue (shaderName, out material))
            {
                var shader = Shader.Find(shaderName);

                if (shader == null)
                    throw new ArgumentException(string.Format("Shader not found ({0})", shaderName));

                // The material is named after the text past the last slash, e.g. "Hidden/FX/Bloom"
                // gives "PostFX - Bloom". With no slash, LastIndexOf returns -1, so the whole name
                // is kept.
                material = new Material (shader)
                {
                    name = string.Format ("PostFX - {0}", 
                            shaderName.Substring (shaderName.LastIndexOf ("/") + 1)),
                    hideFlags = HideFlags.DontSave
                };

                m_Materials.Add (shaderName, material);
            }

            return material;
        }

        public void Dispose()
        {
            foreach(var cmd in m_Materials)
                GraphicsUtils.Destroy (cmd.Value);

            m_Materials.Clear ();
        }
    }
}
