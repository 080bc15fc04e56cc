// Stand-in for the old desktop program that 020's loader drives through its automation interface
// (mcautomation), whose members the loader calls by name. It is no worksheet program: it converts
// nothing, reports no regions, and SaveAs writes the opened worksheet's bytes unchanged to the file
// named. The loader creates it by the name in its ConverterHost setting:
// "AutomationHost.Application, AutomationHost".
using System;
using System.Collections.Generic;
using System.IO;

namespace AutomationHost
{
    public class Application
    {
        private readonly List<Worksheet> _open = new List<Worksheet>();

        public Application Worksheets { get { return this; } }

        public Worksheet Open(string FileName)
        {
            var worksheet = new Worksheet(this, File.ReadAllBytes(FileName));
            lock (_open) _open.Add(worksheet);
            return worksheet;
        }

        public void CloseAll(object SaveOption)
        {
            lock (_open) _open.Clear();
        }

        public void Quit(object SaveOption)
        {
            CloseAll(SaveOption);
        }

        public class Worksheet
        {
            private readonly Application _application;
            private readonly byte[] _content;

            public Worksheet(Application application, byte[] content)
            {
                _application = application;
                _content = content;
            }

            public object[] Regions { get { return new object[0]; } }

            public void SaveAs(string FileName, object Format)
            {
                lock (_application._open)
                {
                    if (!_application._open.Contains(this)) throw new InvalidOperationException("The worksheet is closed.");
                }
                File.WriteAllBytes(FileName, _content);
            }

            public void Close(object SaveOption)
            {
                lock (_application._open) _application._open.Remove(this);
            }
        }
    }
}
