namespace Engine
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// Makes engines: as IFactoryFactory it collects the folders where the engine finds its
    /// files (front12.lisp) and hands them to the factories it makes; as IFactory it makes
    /// MCFront12 engines and keeps track of them until they are disposed.
    /// </summary>
    public class Factory : IFactoryFactory, IFactory, IFactoryCallbacks
    {
        List<string> m_paths = new List<string>();
        List<IEngine> m_engines = new List<IEngine>();
        string m_app_data;
        int m_stack_size;
        static int s_engine_id;

        public void AppendPath(string path) { if (path != null) m_paths.Add(path); }

        public IFactory NewFactory()
        {
            Factory f = new Factory();
            f.m_paths.AddRange(m_paths);
            return f;
        }

        public void Initialize(string appData) { m_app_data = appData; }

        /// <summary>True when the front12 program is found beside the engine or on the paths.</summary>
        public bool VerifyIntegrity()
        {
            List<string> dirs = new List<string>(m_paths);
            dirs.Add(Path.GetDirectoryName(typeof(Factory).Assembly.Location));
            foreach (string d in dirs) {
                if (File.Exists(Path.Combine(d, "front12.lisp"))) return true;
            }
            return false;
        }

        public int WorkerStackSize
        {
            get { return m_stack_size; }
            set { m_stack_size = value; }
        }

        public IEngine NewEngine()
        {
            MCFront12 e = new MCFront12(this, System.Threading.Interlocked.Increment(ref s_engine_id), m_paths);
            e.Initialize(m_app_data);
            return e;
        }

        public ICollection GetEngines()
        {
            lock (m_engines) return m_engines.ToArray();
        }

        public void OnCreate(IEngine e) { lock (m_engines) m_engines.Add(e); }
        public void OnDestroy(IEngine e) { lock (m_engines) m_engines.Remove(e); }

        public void Dispose()
        {
            foreach (IEngine e in GetEngines()) e.Dispose();
        }
    }

    /// <summary>
    /// The components (IMathcadComponent) that engines' regions refer to, by engine id and
    /// handle.
    /// </summary>
    internal static class ComponentSupport
    {
        static Dictionary<long, object> s_components = new Dictionary<long, object>();
        static int s_next_handle;

        static long Key(int engine_id, int handle) { return ((long)engine_id << 32) | (uint)handle; }

        public static int RegisterComponent(int engine_id, object component, int handle)
        {
            lock (s_components) s_components[Key(engine_id, handle)] = component;
            return handle;
        }

        public static int RegisterComponent(int engine_id, object component)
        {
            return RegisterComponent(engine_id, component, System.Threading.Interlocked.Increment(ref s_next_handle));
        }

        public static object LookupComponent(int engine_id, int handle)
        {
            object c;
            lock (s_components) return s_components.TryGetValue(Key(engine_id, handle), out c) ? c : null;
        }

        public static object UnregisterComponent(int engine_id, int handle)
        {
            lock (s_components) {
                object c;
                if (s_components.TryGetValue(Key(engine_id, handle), out c)) s_components.Remove(Key(engine_id, handle));
                return c;
            }
        }
    }
}
