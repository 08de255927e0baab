using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TerrainPrototype.GPU_API
{
    //Wasn't sure what to call this so I called it a Notebook
    //Meant to store a bunch of these textures
    class Notebook
    {
        private Texture2D[] pages;
        private string[] hash;
        private int size;
        private int numPages = 0;
        /// <summary>
        /// Capacity is fixed here; adding more pages than capacity throws IndexOutOfRangeException.
        /// </summary>
        public Notebook(int capacity)
        {
            pages = new Texture2D[capacity];
            hash = new string[capacity];
        }

        /// <summary>
        /// Duplicate names are stored again; getPage returns the last one added.
        /// </summary>
        public void addPage(string name, Texture2D texture)
        {
            hash[numPages] = name;
            pages[numPages] = texture;
            numPages++;
        }
        public Texture2D getPage(String name)
        {
            // An unknown name, or an empty notebook, returns pages[0], which may be null.
            Texture2D ret = pages[0]; 
            for (int i = 0; i < numPages; i++)
            {
                if (name == hash[i])
                    ret = pages[i];
            }          
            return ret;
        }
    }
}
