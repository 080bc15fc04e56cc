/*
 * Keeps an ordered, duplicate-free list of directories, with the Hashtable serving as a membership
 * set, and resolves relative file names by trying each directory in insertion order.
 */
using System;
using System.Collections;
using System.IO;

[Serializable]
public class PathCache
{
    private ArrayList m_paths = new ArrayList();
    private Hashtable m_pathset = new Hashtable();
    private string AddPath(string path)
    {
        if (!m_pathset.ContainsKey(path)) {
            m_paths.Add(path);
            m_pathset[path] = true;
        }
        return path;
    }
    private string AddParentDir(string path)
    {
        AddPath(new DirectoryInfo(path).Parent.FullName);
        return path;
    }
    /// <summary>
    /// Splits on the platform path separator; for "a;b;a" on Windows, a and b are each added once.
    /// An empty segment is stored as the empty string.
    /// </summary>
    public PathCache AddPaths(string s)
    {
        int num;
        while ((num = s.IndexOf(Path.PathSeparator)) != -1) {
            string text;
            if (!m_pathset.ContainsKey(text = s.Substring(0, num))) {
                m_paths.Add(text);
                m_pathset.Add(text, true);
            }
            s = s.Substring(num + 1);
        }
        AddPath(s);
        return this;
    }
    public string FindFile(string name)
    {
        // A rooted name is returned without checking that it exists, after its parent directory is
        // added to the search list.
        if (Path.IsPathRooted(name)) {
            AddPath(new DirectoryInfo(name).Parent.FullName);
            return name;
        }
        foreach (string dir in m_paths) {
            string value = Path.Combine(dir, name);
            if (File.Exists(value)) {
                return value;
            }
        }
        return null;
    }
    public override string ToString()
    {
        return m_paths.ToString();
    }
}
