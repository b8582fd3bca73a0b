/*
 * A CustomObject counts the mainloop's PrepareGraph and Present events once composition has
 * attached its handlers. The Source node creates and composes such an object on a Construct bang
 * and keeps outputting it until Remove. The Sink node passes an incoming object on, writing its
 * output slot only while Hold is set. The Split node exposes the object's two counters as integer
 * outputs, so data flows Source, then Sink, then Split.
 */
#region using
using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;

using FENROLIO.Core;
using FENROLIO.PluginInterfaces.V1;
using FENROLIO.PluginInterfaces.V2;
using FENROLIO.Utils.IO;
using FENROLIO.Utils.VColor;
using FENROLIO.Utils.VMath;
#endregion using

/*
 * This is an example CustomObject that is passed between nodes of a graph.
 * It implements IPartImportsSatisfiedNotification
 * to attach its event handlers to events provided by the Mainloop.
 * This allows for control each frame, without using any evaluates.
*/

namespace FENROLIO.Nodes
{
    public class CustomObject : IPartImportsSatisfiedNotification
    {
        [Import]
        public IHDEHost FHDEHost;

		/// <summary>
		/// Both counters start at 0 and grow by one per matching mainloop event; nothing shown
		/// resets them.
		/// </summary>
		public int PrepareGraphIncrement = 0;
		public int PresentIncrement = 0;

        public CustomObject()
        {
        }

		/// <summary>
		/// Runs only after composition has filled FHDEHost, which is still null inside the
		/// constructor, so the handlers are attached here.
		/// </summary>
		public void OnImportsSatisfied()
		{
			FHDEHost.MainLoop.OnPrepareGraph += OnPrepareGraph;
			FHDEHost.MainLoop.OnPresent += OnPresent;
		}

        private void OnPresent(object sender, EventArgs e)
        {
			PresentIncrement++;
        }

        private void OnPrepareGraph(object sender, EventArgs e)
        {
			PrepareGraphIncrement++;
        }
    }

    #region PluginInfo
    [PluginInfo(Name = "Source", Category = "MainloopEventsExample")]
    #endregion PluginInfo

	public class MainloopEventsExampleSourceNode : IPluginEvaluate
    {
        #region fields & pins
        [Input("Construct New", IsBang = true)]
        public ISpread<bool> FConstruct;

        [Input("Remove from here", IsBang = true)]
        public ISpread<bool> FRemove;

        [Output("Output")]
        public ISpread<CustomObject> FOut;

		/// <summary>
		/// Latches between frames: Construct sets it and Remove clears it. If both bang in the same
		/// frame, Remove wins because it is checked second.
		/// </summary>
		public Boolean Valid = false;

        // Composes each new CustomObject, so that its IHDEHost is filled and its handlers attach.
        [Import]
        public ICompositionService FCompositionService;

        #endregion fields & pins
        //called when data for any output pin is requested
        public void Evaluate(int SpreadMax)
        {
            if (FConstruct[0])
                Valid = true;

            if (FRemove[0])
                Valid = false;

            if (Valid)
            {
				FOut.SliceCount = 1;
                // A new object is built only on the Construct frame. SatisfyImportsOnce fills its
                // import and triggers OnImportsSatisfied, so counting begins then.
                if (FConstruct[0])
                {
					FOut[0] = new CustomObject();
					FCompositionService.SatisfyImportsOnce(FOut[0]);
                }
				// else we return the same instance
            }
            else
				FOut.SliceCount = 0;
        }
    }

    #region PluginInfo
	[PluginInfo(Name = "Sink", Category = "MainloopEventsExample")]
    #endregion PluginInfo
	public class MainloopEventsExampleSinkNode : IPluginEvaluate
    {
        #region fields & pins
        [Input("Input", IsBang = true)]
        public ISpread<CustomObject> FInput;

        [Input("Hold it here", IsBang = true)]
        public ISpread<bool> FHold;

        [Output("Output")]
        public ISpread<CustomObject> FOut;
        #endregion fields & pins

		public void Evaluate(int SpreadMax)
		{
			// A missing or null input gives an empty output.
			if(FInput.SliceCount > 0)
			{
				if(FInput[0] != null)
				{
					FOut.SliceCount = 1;

					// Without Hold the slice count is still 1, but the slot is not written this
					// frame.
					if(FHold[0])
						FOut[0] = FInput[0];
				}
				else
					FOut.SliceCount = 0;
			}
			else
				FOut.SliceCount = 0;
		}
    }

	#region PluginInfo
	[PluginInfo(Name = "Split", Category = "MainloopEventsExample")]
	#endregion PluginInfo
	public class MainloopEventsExampleSplitNode : IPluginEvaluate
	{
		#region fields & pins
		[Input("Input", IsBang = true)]
		public ISpread<CustomObject> FInput;

		[Output("PrepareGraph")]
		public ISpread<int> FPrepareGraph;

		[Output("Present")]
		public ISpread<int> FPresent;

		#endregion fields & pins

		public void Evaluate(int SpreadMax)
		{
			// Same empty and null handling as Sink. Both outputs then show the object's live
			// counter values.
			if(FInput.SliceCount > 0)
			{
				if(FInput[0] != null)
				{
					FPrepareGraph.SliceCount = 1;
					FPresent.SliceCount = 1;

					FPrepareGraph[0] = FInput[0].PrepareGraphIncrement;
					FPresent[0] = FInput[0].PresentIncrement;
				}
				else
				{
					FPrepareGraph.SliceCount = 0;
					FPresent.SliceCount = 0;
				}
			}
			else
			{
				FPrepareGraph.SliceCount = 0;
				FPresent.SliceCount = 0;
			}

		}
	}
}
