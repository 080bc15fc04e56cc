/*
 * Checks the dependency manager on a chain of three nodes in one scope, each node an action that
 * defines a name from the one before it. Start must run first in each test: it builds a, b and c
 * with one worker, waits until they are up to date, and clears the log so only later recomputation
 * is recorded. Each test disposes the manager at its end.
 */
using System.Collections;
using System.Collections.Generic;
using depman;
using Xunit;

public class DepmanTests
{
    /// <summary>
    /// A scope with no parent and a fixed id, the only scope the nodes live in.
    /// </summary>
    class TopScope : Scope
    {
        public override Scope Parent { get { return null; } }
        public override int Id { get { return 1; } }
    }

    // Defines name as dep's value plus one, or as val when there is no dep (-1 when dep is undefined).
    class Def : Action
    {
        readonly string m_name, m_dep;
        readonly int m_val;
        readonly List<string> m_log;

        public Def(string name, string dep, int val, List<string> log) { m_name = name; m_dep = dep; m_val = val; m_log = log; }

        public ActionResult Invoke(Environment env, object state)
        {
            // Records which actions ran and in what order; locked because workers call Invoke.
            lock (m_log) m_log.Add(m_name);
            int v = m_val;
            if (m_dep != null) {
                IDictionary d = env.Lookup(m_dep);
                // A dependency that is not found gives -1, which is how a removed or cyclic
                // definition shows up in the values.
                v = d == null ? -1 : (int)d["v"] + 1;
            }
            ActionResult r = new ActionResult(null, state);
            r.result = new Hashtable { { "v", v } };
            return r;
        }

        public ICollection GetDefs() { return new[] { m_name }; }
        public bool IsUndefine() { return false; }
        public bool IsChildOnly() { return false; }
        public void Dispose() { }
    }

    readonly List<string> log = new List<string>();
    readonly Scope s = new TopScope();
    Depman d;
    int ha, hb, hc;

    // c = b + 1, b = a + 1, a = 1, computed by one worker.
    void Start()
    {
        d = new Depman();
        d.SetAutoCalc(true);
        d.StartWorkers(1);
        // Each node is added after the previous handle, 0 for the first, and gets client number
        // 11, 12 or 13, which the node callbacks report back.
        ha = d.AddAfter(0, s, new Def("a", null, 1, log), null, 0, 11);
        hb = d.AddAfter(ha, s, new Def("b", "a", 0, log), null, 0, 12);
        hc = d.AddAfter(hb, s, new Def("c", "b", 0, log), null, 0, 13);
        Wait();
        log.Clear();
    }

    void Wait()
    {
        d.WaitUpToDate(5000);
        d.WaitTaskQueueEmpty();
        Assert.True(d.IsUpToDate);
    }

    /// <summary>
    /// Ready returns the node's result table; v is the value its action computed.
    /// </summary>
    int V(int h) { return (int)d.Ready(h)["v"]; }

    [Fact]
    public void ChangingAMakesBAndCOutOfDateAndRecomputesThemInOrder()
    {
        Start();
        Assert.Equal(new[] { 1, 2, 3 }, new[] { V(ha), V(hb), V(hc) });
        List<int> dirty = new List<int>();
        d.AddNodeCallback((client, h, st) => { if (st == Engine.NodeStatus.Dirty) dirty.Add(client); });
        // With auto calc off, updating a only marks a, b and c dirty, reported by client number,
        // and no action runs until auto calc is turned on again.
        d.SetAutoCalc(false);
        d.Update(ha, new Def("a", null, 10, log), null, 0);
        Assert.Equal(new[] { 11, 12, 13 }, dirty);
        Assert.False(d.IsUpToDate);
        Assert.Empty(log);
        d.SetAutoCalc(true);
        Wait();
        Assert.Equal(new[] { "a", "b", "c" }, log);
        Assert.Equal(12, V(hc));
        d.Dispose();
    }

    [Fact]
    public void RemovingBLeavesCWithoutItsDefinition()
    {
        Start();
        d.Remove(hb);
        Wait();
        Assert.Equal(new[] { "c" }, log);
        Assert.Equal(-1, V(hc));
        // Only a and c remain, in order, and updating the removed handle throws.
        Assert.Equal(new object[] { ha, hc }, new ArrayList(d.GetHandles()).ToArray());
        Assert.Throws<System.ArgumentException>(() => d.Update(hb, new Def("b", null, 0, log), null, 0));
        Assert.Throws<System.ArgumentOutOfRangeException>(() => d.SetNumThreads(-1));
        d.Dispose();
    }

    [Fact]
    public void ACycleLeavesTheLaterNameUndefinedWhereItIsUsed()
    {
        Start();
        d.Update(ha, new Def("a", "c", 0, log), null, 0);
        Wait();
        // a now reads c, which is defined later, so a sees it undefined (-1); b then computes 0
        // and c computes 1.
        Assert.Equal(new[] { -1, 0, 1 }, new[] { V(ha), V(hb), V(hc) });
        // No definition of c is visible at a, reported as 0, while b seen from c resolves to b's
        // handle.
        Assert.Equal(0, d.GetDefinition("c", ha));
        Assert.Equal(0, d.IsBoundAt(ha, "c"));
        Assert.Equal(hb, d.GetDefinition("b", hc));
        d.Dispose();
    }

    [Fact]
    public void ALockedNodeKeepsItsValueAndComputingIsReported()
    {
        Start();
        List<bool> busy = new List<bool>();
        List<Engine.NodeStatus> node = new List<Engine.NodeStatus>();
        d.AddBusyCallback(b => { lock (busy) busy.Add(b); });
        d.AddNodeCallback((client, h, st) => { if (h == hb) node.Add(st); });
        d.SetNotifyComputing(hb, true);
        // The locked node c is not recomputed, so it keeps 3 while b becomes 11 and only a and b
        // appear in the log.
        d.Lock(hc);
        d.Update(ha, new Def("a", null, 10, log), null, 0);
        Wait();
        Assert.Equal(new[] { "a", "b" }, log);
        Assert.Equal(new[] { 11, 3 }, new[] { V(hb), V(hc) });
        Assert.Equal(new List<Engine.NodeStatus> { Engine.NodeStatus.Dirty, Engine.NodeStatus.Busy, Engine.NodeStatus.Idle }, node);
        // The busy callback reports false, true, false across the recomputation.
        Assert.Equal(new[] { false, true, false }, busy);
        d.Dispose();
    }
}
