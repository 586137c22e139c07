/*
 * Checks that Effects serializes its effect list into the client $create script. The nested
 * Descriptor exists only to expose the protected GetScript. The test adds three effects, hands the
 * descriptor to SetEffectsDescriptor by ref, and then looks for the JSON fragment of each effect.
 */
using System.Web.UI;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Daltevo.Tests
{
    [TestClass]
    public class UnitTestEffects
    {
        /// <summary>
        /// Exposes the $create script the ScriptManager would write for the descriptor.
        /// </summary>
        private class Descriptor : ScriptComponentDescriptor
        {
            public Descriptor() : base("SpryEffectsWrapper.Effects") { }
            public string Script { get { return GetScript(); } }
        }

        [TestMethod]
        public void SetEffectsDescriptor_EffectsListCarriesEffectNamesAndTransitionNames()
        {
            var effects = new Effects();
            effects.EffectsList.Add(new Fade { Transition = TransitionName.sinusoidalTransition });
            effects.EffectsList.Add(new Shake());
            effects.EffectsList.Add(new Size { Duration = 500 });

            ScriptComponentDescriptor descriptor = new Descriptor();
            // The cast on the next line relies on the method leaving a Descriptor in the ref
            // parameter.
            effects.SetEffectsDescriptor(ref descriptor);
            string script = ((Descriptor)descriptor).Script;

            StringAssert.Contains(script, "{\"effectsList\":[{");
            // Fade was given no duration, so 1000 is its default.
            StringAssert.Contains(script, "\"effect\":\"Fade\",\"finish\":null,\"runMode\":0,\"setup\":null,\"duration\":1000,");
            StringAssert.Contains(script, "\"transition\":\"sinusoidalTransition\"}");
            // Shake sets neither duration nor transition, so its object ends at setup.
            StringAssert.Contains(script, "\"effect\":\"Shake\",\"finish\":null,\"runMode\":0,\"setup\":null},{");
            // Size's duration goes under the same key as the others', which the client script reads.
            StringAssert.Contains(script, "\"effect\":\"Size\",\"finish\":null,\"runMode\":0,\"setup\":null,\"duration\":500,");
        }
    }
}
