// Stand-in of the Unity engine: AddComponentMenu.
using System;

namespace UnityEngine
{
    public sealed class AddComponentMenu : Attribute
    {
        private readonly string m_AddComponentMenu;

        public AddComponentMenu(string menuName) { m_AddComponentMenu = menuName; }

        public string componentMenu => m_AddComponentMenu;
    }
}
