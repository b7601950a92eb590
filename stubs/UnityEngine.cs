// Stand-in for the Unity engine: the scene tree of GameObjects, their components and the
// resources that the game client calls. It draws nothing; the layout of a UI is read from a
// plain-text file (see Resources.Load).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        // A deep copy of the node tree: every node, its active state and its components with their
        // field values.
        public static GameObject Instantiate(GameObject original)
        {
            GameObject vCopy = new GameObject(original.name);
            vCopy.SetActive(original.activeSelf);
            foreach (Component vComp in original.m_lstComponent)
            {
                Component vClone = (Component)vComp.MemberwiseClone();
                vClone.gameObject = vCopy;
                vCopy.m_lstComponent.Add(vClone);
            }
            for (int i = 0; i < original.transform.childCount; i++)
            {
                Instantiate(original.transform.GetChild(i).gameObject).transform.SetParent(vCopy.transform);
            }
            return vCopy;
        }

        public static void Destroy(GameObject go)
        {
            go.transform.SetParent(null);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> m_lstComponent = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
        }

        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; } = true;

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            return m_lstComponent.Find(type.IsInstanceOfType);
        }

        // The components of type T on this node and every node below it.
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            List<T> vFound = new List<T>();
            if (includeInactive || activeSelf)
            {
                vFound.AddRange(m_lstComponent.FindAll(c => c is T).ConvertAll(c => (T)c));
                for (int i = 0; i < transform.childCount; i++)
                {
                    vFound.AddRange(transform.GetChild(i).gameObject.GetComponentsInChildren<T>(includeInactive));
                }
            }
            return vFound.ToArray();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component vComp = (Component)Activator.CreateInstance(type);
            vComp.gameObject = this;
            m_lstComponent.Add(vComp);
            return vComp;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        private readonly List<Transform> m_lstChild = new List<Transform>();

        public Transform parent { get; private set; }
        public int childCount { get { return m_lstChild.Count; } }

        public Transform GetChild(int index)
        {
            return m_lstChild[index];
        }

        // Finds a descendant by child names, "a/b/c"; null when a name is missing.
        public Transform Find(string path)
        {
            Transform vNode = this;
            foreach (string sName in path.Split('/'))
            {
                vNode = vNode.m_lstChild.Find(t => t.name == sName);
                if (vNode == null)
                {
                    return null;
                }
            }
            return vNode;
        }

        public void SetParent(Transform newParent)
        {
            parent?.m_lstChild.Remove(this);
            parent = newParent;
            newParent?.m_lstChild.Add(this);
        }
    }

    // Only the type: the animation itself is not played by this stand-in.
    public class Animator : Component
    {
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public static class Resources
    {
        // Builds the node tree of Resources/<path>.txt. Each line is a node or an entry of a list
        // field of a component on the root; '#' starts a comment:
        //   <node path>|<component type names>|hidden    a node, its components, starts inactive
        //   <component>.<list field>|<node path>         adds the node (or its component of the
        //                                                list's element type) to that list
        public static T Load<T>(string path) where T : Object
        {
            GameObject vRoot = new GameObject(Path.GetFileName(path));
            Assembly vAssembly = typeof(Resources).Assembly;
            foreach (string sLine in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt")))
            {
                if (sLine.Trim().Length == 0 || sLine.StartsWith("#"))
                {
                    continue;
                }
                string[] vParts = sLine.Split('|');
                int nDot = vParts[0].LastIndexOf('.');
                Type vListOwner = nDot > 0 ? vAssembly.GetType(vParts[0].Substring(0, nDot)) : null;
                if (vListOwner != null)
                {
                    Transform vNode = vParts[1].Length == 0 ? vRoot.transform : vRoot.transform.Find(vParts[1]);
                    FieldInfo vField = vListOwner.GetField(vParts[0].Substring(nDot + 1));
                    Type vItemType = vField.FieldType.GetGenericArguments()[0];
                    object vItem = vItemType == typeof(GameObject) ? vNode.gameObject : (object)vNode.gameObject.GetComponent(vItemType);
                    ((System.Collections.IList)vField.GetValue(vRoot.GetComponent(vListOwner))).Add(vItem);
                    continue;
                }
                GameObject vGo = vRoot;
                if (vParts[0].Length > 0)
                {
                    int nSlash = vParts[0].LastIndexOf('/');
                    Transform vParent = nSlash < 0 ? vRoot.transform : vRoot.transform.Find(vParts[0].Substring(0, nSlash));
                    vGo = new GameObject(vParts[0].Substring(nSlash + 1));
                    vGo.transform.SetParent(vParent);
                }
                if (vParts.Length > 1)
                {
                    foreach (string sType in vParts[1].Split(' ', StringSplitOptions.RemoveEmptyEntries))
                    {
                        vGo.AddComponent(vAssembly.GetType(sType));
                    }
                }
                vGo.SetActive(vParts.Length < 3 || vParts[2] != "hidden");
            }
            return vRoot as T;
        }
    }
}
