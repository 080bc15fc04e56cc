using System;
using System.IO;
using Engine;

namespace Valbeza.Controls.Worksheet
{
    /// <summary>
    /// Makes the documents' engines. The engine (Engine.Factory in assembly Engine) is reached by
    /// its type name through the IFactoryFactory contract, so this library does not reference it.
    /// One factory serves the process, as in the command tools.
    /// </summary>
    public static class EngineProvider
    {
        public const string FactoryTypeName = "Engine.Factory, Engine";
        private static IFactory s_factory;

        public static IEngine NewEngine()
        {
            lock (typeof(EngineProvider))
            {
                if (s_factory == null)
                {
                    Type type = Type.GetType(FactoryTypeName, true);
                    var factoryFactory = (IFactoryFactory)Activator.CreateInstance(type);
                    factoryFactory.AppendPath(Path.GetDirectoryName(type.Assembly.Location));
                    s_factory = factoryFactory.NewFactory();
                    s_factory.Initialize(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Valbeza"));
                }
                return s_factory.NewEngine();
            }
        }

        /// <summary>Disposes the process's engine factory (its engines and workers); the next NewEngine makes a new one.</summary>
        public static void Shutdown()
        {
            lock (typeof(EngineProvider))
            {
                if (s_factory != null)
                {
                    s_factory.Dispose();
                    s_factory = null;
                }
            }
        }
    }
}
