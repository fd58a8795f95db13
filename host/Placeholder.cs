// The host plays Unity's part: Placeholder makes the blank objects that stand in for the game's prefabs and scene
// objects. No art, no content: a GameObject carrying the game's components, and for each serialized GameObject or
// component field they leave empty, a blank child named after the field carrying what the field needs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class Placeholder
    {
        private const int MaxDepth = 3;
        private const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        // Elements made for the arrays and lists the code indexes ("Class.field" -> count); others stay empty.
        public static readonly Dictionary<string, int> Counts = new Dictionary<string, int>
        {
            ["MAUMain.m_buttonSlots"] = 4,
            ["MAUStoryBoard.gridButtons"] = 5,
            ["MAUMenuWindowCredits.borderFades"] = 2,
            ["MAUItemToUseWith.questionMarkImage"] = 2,
        };

        // Names of the children made for a field ("Class.field" -> name), instead of the field's own name.
        public static readonly Dictionary<string, string> Names = new Dictionary<string, string>
        {
            ["MAUMain.m_buttonSlots"] = "Slot",
        };

        // Components the code looks up on the object of a field ("Class.field" -> types), beyond the field's own.
        public static readonly Dictionary<string, Type[]> Extras = new Dictionary<string, Type[]>
        {
            ["MAUProfileButton.m_particles"] = new[] { typeof(Animator) },
            ["MAUViewportUI.radialVeil"] = new[] { typeof(Image) },
            ["MAUDialogCanvasInfo.textWithButtonsPrefab"] = new[] { typeof(MAUUITextWithButtons) },
            ["MAUFloatingTextManager.floatingTextPrefab"] = new[] { typeof(MAUUITextWithButtons), typeof(MAUFloatingText) },
            ["MAUFloatingTextManager.floatingTextGradientPrefab"] = new[] { typeof(MAUUITextWithButtons), typeof(MAUFloatingText) },
            ["MAUConversationController.m_OptionTemplate"] = new[] { typeof(MAUConversationOptionController), typeof(LayoutElement) },
            ["MAUViewportUI.ViewportTip"] = new[] { typeof(Image) },
            ["MAUUIHotspotsController.m_UIHotspotTemplate"] = new[] { typeof(MAUHotspotUI), typeof(Image), typeof(Animator) },
            ["MAUHotspotHelperManager.m_helperTemplate"] = new[] { typeof(Animator), typeof(Image) },
        };

        // Fields left empty: state the code sets at run time (also every field named current...), or references the
        // code looks up itself.
        public static readonly HashSet<string> Skip = new HashSet<string>
        {
            "MAUMenuWindowManager.nextWindow", "MAUGamePadUI.ActiveUIHotspot", "MAUMain.root", "MAUItemToUseWith.InventoryItem",
            "MAUMenuButton.checkBox", "MAUStoryBoard.selectedElement", "MAUStoryBoard.nextFocusedElement", "MAUStoryBoardElement.storyBoard",
            "MAUHotspotHelper.m_manager", "MAUHotspotHelper.rect",
        };

        // Fields whose object is a prefab of its own outside the tree, as those named ...Prefab are (the code clones it).
        public static readonly HashSet<string> Apart = new HashSet<string>
        {
            "MAUHotspotHelperManager.m_helperTemplate",
        };

        // The children a component of the game reads by index or name, made wherever a placeholder carries it.
        public static readonly Dictionary<Type, Action<GameObject>> Shapes = new Dictionary<Type, Action<GameObject>>
        {
            [typeof(MAUUITextWithButtons)] = go =>
            {
                Ensure(go, typeof(Text));
                Make("Shadow", go.transform, typeof(Text));
                Make("Text", go.transform, typeof(Text));
                Make("Icons", go.transform);
            },
            [typeof(MAUViewportButtonsController_Close)] = go => Make("Text", go.transform, typeof(MAUUITextWithButtons)),
            [typeof(MAUGamePadUIHotspot)] = go =>
            {
                Ensure(go, typeof(Image));
                Ensure(go, typeof(Animator));
            },
            [typeof(MAUHotspotUI)] = go =>
            {
                MAUHotspotUI icon = go.GetComponent<MAUHotspotUI>();
                icon.rect = go.GetComponent<RectTransform>() ?? go.AddComponent<RectTransform>();
                icon.image = (Image)Ensure(go, typeof(Image));
            },
            [typeof(ScrollRect)] = go =>
            {
                ScrollRect scroll = go.GetComponent<ScrollRect>();
                scroll.content = scroll.content != null ? scroll.content : Make("Content", go.transform).GetComponent<RectTransform>();
            },
        };

        // Fields whose object starts inactive (the code shows it when needed).
        public static readonly HashSet<string> Inactive = new HashSet<string>
        {
            "MAUUIController.StoryBoard", "MAUUIController.ConversationController",
        };

        // A blank object carrying these components (in order), under parent (null: a root object).
        public static GameObject Make(string name, Transform parent, params Type[] components)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
            {
                if (parent is RectTransform)
                {
                    go.AddComponent<RectTransform>();
                }
                go.transform.SetParent(parent);
            }
            foreach (Type type in components)
            {
                Ensure(go, type);
            }
            foreach (KeyValuePair<Type, Action<GameObject>> shape in Shapes)
            {
                if (Get(go, shape.Key) != null)
                {
                    shape.Value(go);
                }
            }
            return go;
        }

        // A blank object with the components, whose empty serialized fields are filled (see Fill).
        public static GameObject Build(string name, Transform parent, params Type[] components)
        {
            GameObject go = Make(name, parent, components);
            Fill(go);
            return go;
        }

        // Fills, on the game's components of go, every empty serialized field whose type is GameObject or a concrete
        // component type with a blank child named after the field (arrays and lists: Counts), then does the same in
        // those children, MaxDepth levels down. Below the top, a field of one of the game's classes points back to the
        // parent that has one, or to the singleton's one holder in the tree; no singleton is made there. A field named
        // ...Prefab (or in Apart) gets an object of its own outside the tree; ...Template an inactive child; Skip and
        // current... fields stay empty.
        public static void Fill(GameObject go) => Fill(go, go, 0);

        private static void Fill(GameObject root, GameObject go, int depth)
        {
            foreach (Component component in go.GetComponents<Component>())
            {
                if (component == null || component.GetType().Assembly == typeof(GameObject).Assembly)
                {
                    continue;
                }
                for (Type t = component.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo field in t.GetFields(Declared))
                    {
                        if (!field.IsStatic && (field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsNotSerialized)
                        {
                            FillField(root, component, field, depth);
                        }
                    }
                }
            }
        }

        private static void FillField(GameObject root, Component owner, FieldInfo field, int depth)
        {
            string key = field.DeclaringType.Name + "." + field.Name;
            Type type = field.FieldType;
            if (Skip.Contains(key) || ChildName(key, field.Name).StartsWith("Current"))
            {
                return;
            }
            // A curve the code evaluates: a blank one runs straight from 0 to 1 (an empty curve would hold everything at 0).
            if (type == typeof(AnimationCurve))
            {
                if (!(field.GetValue(owner) is AnimationCurve curve) || curve.length == 0)
                {
                    field.SetValue(owner, AnimationCurve.Linear(0f, 0f, 1f, 1f));
                }
                return;
            }
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                if (!Counts.TryGetValue(key, out int count) || !Fillable(element) || (field.GetValue(owner) is ICollection c && c.Count > 0))
                {
                    return;
                }
                IList list = type.IsArray ? Array.CreateInstance(element, count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < count; i++)
                {
                    object value = Child(root, owner, key, ChildName(key, field.Name) + (i + 1), element, depth);
                    if (type.IsArray)
                    {
                        list[i] = value;
                    }
                    else
                    {
                        list.Add(value);
                    }
                }
                field.SetValue(owner, list);
                return;
            }
            if (Fillable(type) && !(field.GetValue(owner) is UnityEngine.Object current && current != null))
            {
                field.SetValue(owner, Child(root, owner, key, ChildName(key, field.Name), type, depth));
            }
        }

        private static bool Fillable(Type type)
        {
            return type == typeof(GameObject) || (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract
                && type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour));
        }

        private static bool IsSingleton(Type type) => type.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static) != null;

        private static object Child(GameObject root, Component owner, string key, string name, Type type, int depth)
        {
            if (depth > 0 && type != typeof(GameObject) && !typeof(Transform).IsAssignableFrom(type) && type.Assembly != typeof(GameObject).Assembly)
            {
                Component holder = InParents(owner.transform, type) ?? (IsSingleton(type) ? Find(root, type) : null);
                if (holder != null || IsSingleton(type))
                {
                    return holder;
                }
            }
            if (depth >= MaxDepth)
            {
                return null;
            }
            List<Type> components = new List<Type>();
            if (type != typeof(GameObject) && type != typeof(Transform))
            {
                components.Add(type);
            }
            if (Extras.TryGetValue(key, out Type[] extras))
            {
                components.AddRange(extras);
            }
            // A prefab is cloned, never shown itself; a template the code clones stays inactive.
            bool prefab = name.IndexOf("Prefab", StringComparison.OrdinalIgnoreCase) >= 0 || Apart.Contains(key);
            GameObject child = Make(name, prefab ? null : owner.transform, components.ToArray());
            if (prefab && owner.transform is RectTransform && !(child.transform is RectTransform))
            {
                child.AddComponent<RectTransform>();
            }
            child.SetActive(!Inactive.Contains(key) && (prefab || name.IndexOf("Template", StringComparison.OrdinalIgnoreCase) < 0));
            Fill(prefab ? child : root, child, depth + 1);
            if (type == typeof(GameObject))
            {
                return child;
            }
            return type == typeof(Transform) || type == typeof(RectTransform) ? child.transform : Get(child, type);
        }

        // AddComponent and GetComponent by a Type (the game itself only uses the generic forms).
        public static Component Add(GameObject go, Type type)
        {
            return (Component)typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(go, null);
        }

        public static Component Ensure(GameObject go, Type type) => Get(go, type) ?? Add(go, type);

        public static Component Get(GameObject go, Type type) => Array.Find(go.GetComponents<Component>(), type.IsInstanceOfType);

        private static Component InParents(Transform t, Type type)
        {
            for (; t != null; t = t.parent)
            {
                Component found = Get(t.gameObject, type);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private static Component Find(GameObject root, Type type) => Array.Find(root.GetComponentsInChildren<Component>(true), type.IsInstanceOfType);

        private static string ChildName(string key, string field)
        {
            if (Names.TryGetValue(key, out string given))
            {
                return given;
            }
            string name = field.StartsWith("m_") ? field.Substring(2) : field.TrimStart('_');
            return name.Length == 0 ? field : char.ToUpperInvariant(name[0]) + name.Substring(1);
        }
    }
}
