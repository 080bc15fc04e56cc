/*
 * Wraps a TextReader so that values passed to Unread are returned by Read first, the most recently
 * pushed one first.
 */
using System.Collections;
using System.IO;

public class PushbackReader
{
    private Stack m_stack;
    private TextReader m_reader;
    public PushbackReader(TextReader r)
    {
	m_stack = new Stack();
	m_reader = r;
    }
    public void Unread(int c)
    {
	m_stack.Push(c);
    }
    public int Read()
    {
	if (m_stack.Count == 0) {
	    return m_reader.Read();
	} else {
	    return (int) m_stack.Pop();
	}
    }
}
