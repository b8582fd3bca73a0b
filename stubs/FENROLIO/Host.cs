// Stand-in for the FENROLIO host: only the plug-in interfaces that the MainloopEventsExample nodes
// use, and a mainloop that raises its events once a frame around the patch's evaluation.
using System;

namespace FENROLIO.PluginInterfaces.V1
{
    public interface IPluginEvaluate
    {
        void Evaluate(int SpreadMax);
    }
}

namespace FENROLIO.PluginInterfaces.V2
{
    public class PluginInfoAttribute : Attribute
    {
        public string Name { get; set; }
        public string Category { get; set; }
    }

    public class InputAttribute : Attribute
    {
        public InputAttribute(string name) { Name = name; }
        public string Name { get; }
        public bool IsBang { get; set; }
    }

    public class OutputAttribute : Attribute
    {
        public OutputAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    public interface ISpread<T>
    {
        T this[int index] { get; set; }
        int SliceCount { get; set; }
    }

    /// <summary>
    /// A pin's slices. Growing the slice count adds empty slices; shrinking drops the slices cut off.
    /// </summary>
    public class Spread<T> : ISpread<T>
    {
        private T[] FSlices = new T[0];

        public T this[int index]
        {
            get { return FSlices[index]; }
            set { FSlices[index] = value; }
        }

        public int SliceCount
        {
            get { return FSlices.Length; }
            set { Array.Resize(ref FSlices, value); }
        }
    }

    public interface IMainLoop
    {
        event EventHandler OnPrepareGraph;
        event EventHandler OnPresent;
    }

    public interface IHDEHost
    {
        IMainLoop MainLoop { get; }
    }
}

namespace FENROLIO.Core
{
    using FENROLIO.PluginInterfaces.V2;

    public class MainLoop : IMainLoop
    {
        public event EventHandler OnPrepareGraph;
        public event EventHandler OnPresent;

        /// <summary>
        /// One frame: PrepareGraph, then the patch evaluates, then Present.
        /// </summary>
        public void RunFrame(Action evaluatePatch)
        {
            OnPrepareGraph?.Invoke(this, EventArgs.Empty);
            evaluatePatch();
            OnPresent?.Invoke(this, EventArgs.Empty);
        }
    }

    public class HDEHost : IHDEHost
    {
        public HDEHost(IMainLoop mainLoop) { MainLoop = mainLoop; }
        public IMainLoop MainLoop { get; }
    }
}

// CustomObject.cs names these namespaces, though it calls nothing in them.
namespace FENROLIO.Utils.IO { internal class Empty { } }
namespace FENROLIO.Utils.VColor { internal class Empty { } }
namespace FENROLIO.Utils.VMath { internal class Empty { } }
