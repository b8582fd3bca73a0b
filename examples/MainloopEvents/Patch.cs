// The start for the MainloopEventsExample nodes: does the host's part (MEF composition, pins and
// links, one mainloop frame per line of standard input) and nothing more.
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;

using FENROLIO.Core;
using FENROLIO.Nodes;
using FENROLIO.PluginInterfaces.V2;

namespace FENROLIO.Examples
{
    /// <summary>
    /// Source's Output feeds Sink's Input, and Sink's Output feeds Split's Input.
    /// </summary>
    public class Patch
    {
        public readonly MainloopEventsExampleSourceNode Source = new MainloopEventsExampleSourceNode();
        public readonly MainloopEventsExampleSinkNode Sink = new MainloopEventsExampleSinkNode();
        public readonly MainloopEventsExampleSplitNode Split = new MainloopEventsExampleSplitNode();
        private readonly MainLoop FMainLoop = new MainLoop();

        public Patch()
        {
            var container = new CompositionContainer();
            container.ComposeExportedValue<IHDEHost>(new HDEHost(FMainLoop));
            container.ComposeExportedValue<ICompositionService>(container);

            Source.FConstruct = new Spread<bool> { SliceCount = 1 };
            Source.FRemove = new Spread<bool> { SliceCount = 1 };
            Source.FOut = new Spread<CustomObject>();
            Sink.FInput = Source.FOut;
            Sink.FHold = new Spread<bool> { SliceCount = 1 };
            Sink.FOut = new Spread<CustomObject>();
            Split.FInput = Sink.FOut;
            Split.FPrepareGraph = new Spread<int>();
            Split.FPresent = new Spread<int>();
            container.ComposeParts(Source, Sink, Split);
        }

        public void RunFrame(bool construct, bool remove, bool hold)
        {
            Source.FConstruct[0] = construct;
            Source.FRemove[0] = remove;
            Sink.FHold[0] = hold;
            FMainLoop.RunFrame(() =>
            {
                Source.Evaluate(1);
                Sink.Evaluate(1);
                Split.Evaluate(1);
            });
        }

        /// <summary>
        /// Split's PrepareGraph and Present, or that there is no object.
        /// </summary>
        public string Counts()
        {
            return Split.FPresent.SliceCount > 0 ? Split.FPrepareGraph[0] + " " + Split.FPresent[0] : "no object";
        }

        /// <summary>
        /// Each line names its frame's bangs (construct, remove, hold).
        /// </summary>
        public static void Main()
        {
            var patch = new Patch();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                patch.RunFrame(line.Contains("construct"), line.Contains("remove"), line.Contains("hold"));
                Console.WriteLine(patch.Counts());
            }
        }
    }
}
