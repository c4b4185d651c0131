/*
 * xUnit tests for the interaction engine. One test runs the sample module through its own entry
 * point, with a WinForms timer closing the render windows so that the run can end. The others
 * build an InteractionApplication directly with NewApp and place markers by hand through See and
 * Pose. They then call UpdateModels, Frame or the builder's Update and check positions,
 * visibility, pairing, sounds and snapping. Pose produces a 16-float column-major matrix, and a
 * null pose is how a test hides a marker.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Axiom.Core;
using Xunit;
using Zalralix.Examples;
using Zalralix.Maths;
using Zalralix.Systems.Config;
using Zalralix.Unleashed.Core;
using Zalralix.Unleashed.Core.Interaction;
using Zalralix.Unleashed.Core.Logic;

namespace Zalralix.Tests
{
    public class EngineTests
    {
        /// <summary>
        /// Builds the application with the same fixed arguments in every test, so that tests differ
        /// only in the module passed in.
        /// </summary>
        static InteractionApplication NewApp(Module1 module)
        {
            return new InteractionApplication(module, "Test", SampleStart.Uid, "", SampleStart.Package(), null,
                false, true, 320, 240, 32, false, 0, false);
        }

        // Column-major pose: a quarter turn about Z, then a move to (x, y, z).
        static float[] Pose(float x, float y, float z)
        {
            // The columns are (0,1,0), (-1,0,0) and (0,0,1), so local x maps to world y and local
            // y maps to world -x. The translation sits in elements 12 to 14. For example, a local
            // offset (0,1,0) under Pose(10, 20, 30) lands at (9, 20, 30).
            return new float[] { 0, 1, 0, 0, -1, 0, 0, 0, 0, 0, 1, 0, x, y, z, 1 };
        }

        /// <summary>
        /// The cast assumes the model's marker is a Marker. Passing a null pose is how the tests
        /// below make a marker invisible.
        /// </summary>
        static void See(IModel1 model, float[] pose)
        {
            ((Marker)model.Marker).Update(pose);
        }

        [Fact]
        public void SampleModuleRunsThroughEntryPointAndSeesItsModel()
        {
            SampleModule module = new SampleModule();
            int ticks = 0;
            using (Timer timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    // Closes every render window once five frames have run with the model seen, or
                    // after 200 ticks (about ten seconds at 50 ms). A module that never sees its
                    // model still lets Run end, and the asserts then report it. ToList copies
                    // OpenForms first, because closing a window changes that collection while it
                    // is being walked.
                    if ((module.Frames >= 5 && module.SeenModel.Marker.Visible) || ++ticks > 200)
                        foreach (RenderWindow w in Application.OpenForms.OfType<RenderWindow>().ToList())
                            w.Close();
                };
                timer.Start();
                // The asserts below run only after Run returns, which the timer's closing of the
                // windows brings about.
                SampleStart.Run(module);
            }
            Assert.True(module.Frames >= 5);
            Assert.Equal("sample", module.SeenModel.Name);
            Assert.True(module.SeenModel.Marker.Visible);
        }

        [Fact]
        public void CameraOpensAtTheResolutionCameraSetupSaved()
        {
            // Each setting is saved before a new application is built, so the application must
            // pick up the value just saved.
            foreach (bool lowRes in new[] { true, false })
            {
                using (CameraSelector setup = new CameraSelector { DisablePreview = true })
                {
                    setup.CheckDeviceCount();
                    setup.CameraDeviceSelection = 0;
                    setup.CameraLowRes = lowRes;
                    setup.Save();
                }
                SampleModule module = new SampleModule();
                using (InteractionApplication app = NewApp(module))
                using (Timer timer = new Timer { Interval = 50 })
                {
                    // Every tick closes any render window, so Start comes back soon after the
                    // camera has been opened.
                    timer.Tick += (s, e) => Application.OpenForms.OfType<RenderWindow>().ToList().ForEach(w => w.Close());
                    timer.Start();
                    app.Start(module, null);
                    // Reads the private camera field through reflection, since the opened size is
                    // not exposed publicly.
                    Toolkit.Camera camera = (Toolkit.Camera)typeof(InteractionApplication).GetField("camera", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(app);
                    // A low-resolution setting must give 320 by 240; otherwise the camera must
                    // open at 640 by 480.
                    Assert.Equal(lowRes ? new[] { 320, 240 } : new[] { 640, 480 }, new[] { camera.Width, camera.Height });
                }
            }
        }

        [Fact]
        public void ModelStandsOnItsMarkerAndKeepsItsPoseWhenHidden()
        {
            using (InteractionApplication app = NewApp(new SampleModule()))
            {
                IModel1 model = app.AddModel("a.mesh", "a", "1");
                // Under the quarter turn, this offset (0,1,0) becomes (-1,0,0) in the world, which
                // gives the expected (9, 20, 30).
                model.Translation = new Vector3(0, 1, 0);
                See(model, Pose(10, 20, 30));
                app.UpdateModels(0.1f);
                Assert.Equal(new Vector3(9, 20, 30), model.RenderPosition);
                Assert.True(((IModel2)model).VisibleState);
                // The marker is hidden, and a full second of updates passes; the model must keep
                // its last position while its visible state turns off.
                See(model, null);
                app.UpdateModels(1f);
                Assert.Equal(new Vector3(9, 20, 30), model.RenderPosition);
                Assert.False(((IModel2)model).VisibleState);
            }
        }

        [Fact]
        public void ClosestPairIsAmongVisibleMarkersOnly()
        {
            using (InteractionApplication app = NewApp(new SampleModule()))
            {
                IModel1 m1, m2;
                // The same models collection is used through its IPortal1 view.
                IPortal1 portal = app.models;
                // With no models at all, there is no pair to report.
                Assert.False(portal.GetClosestPair(out m1, out m2));
                IModel1 a = app.AddModel("a.mesh", "a", "1"), b = app.AddModel("b.mesh", "b", "2"), c = app.AddModel("c.mesh", "c", "3");
                See(a, Pose(0, 0, 0));
                See(b, Pose(5, 0, 0));
                See(c, Pose(50, 0, 0));
                // The distances are a–b 5, b–c 45 and a–c 50, so a and b are closest. The names
                // are sorted because the order within the pair is not fixed.
                Assert.True(portal.GetClosestPair(out m1, out m2));
                Assert.Equal(new[] { "a", "b" }, new[] { m1.Name, m2.Name }.OrderBy(n => n));
                // With b hidden, only a and c remain visible, 50 apart, so they must be the pair
                // even though b is still loaded.
                See(b, null);
                Assert.True(portal.GetClosestPair(out m1, out m2));
                Assert.Equal(new[] { "a", "c" }, new[] { m1.Name, m2.Name }.OrderBy(n => n));
                See(c, null);
                // A single visible marker cannot form a pair.
                Assert.False(portal.GetClosestPair(out m1, out m2));
            }
        }

        [Fact]
        public void SoundsEndLoopStopAndPlayOnceUntilReset()
        {
            SampleModule module = new SampleModule();
            using (InteractionApplication app = NewApp(module))
            {
                // Initalise adds the module's own "sample" model, which the once-per-model checks
                // below depend on.
                module.Initalise(app);
                IPortal2 portal = app.models;
                ISound2 once = (ISound2)portal.PlaySound("chime.ogg", 0.5f);
                Assert.True(once.IsPlaying);
                // While the first chime is playing, asking again for the same file gives null
                // instead of a second sound.
                Assert.Null(portal.PlaySound("chime.ogg", 0.5f));
                once.Volume = 0.8f;
                // The Volume setter must reach the audio system, which looks the sound up by its
                // UniqueID.
                Assert.Equal(0.8f, app.audioSystem.GetVolume(once.UniqueID));
                // A one-second frame lets the chime finish, and the sound list must then be empty.
                app.Frame(module, 1f);
                Assert.False(once.IsPlaying);
                Assert.Empty(portal.SoundsList());
                // A looping sound is still playing after the same one-second frame; only
                // StopPlaying removes it from the list.
                ISound2 loop = (ISound2)portal.PlayLoopingSound("chime.ogg", 1f);
                app.Frame(module, 1f);
                Assert.True(loop.IsPlaying);
                loop.StopPlaying();
                Assert.Empty(portal.SoundsList());

                IModel2 model = (IModel2)app.models["sample"];
                // PlaySoundOnce plays once per model and file, refuses later calls after the sound
                // ends, and plays again only after ResetPlaySoundOnce.
                Assert.NotNull(model.PlaySoundOnce("chime.ogg", 1f));
                app.Frame(module, 1f);
                Assert.Null(model.PlaySoundOnce("chime.ogg", 1f));
                model.ResetPlaySoundOnce("chime.ogg");
                Assert.NotNull(model.PlaySoundOnce("chime.ogg", 1f));
            }
        }

        [Fact]
        public void BuilderPartSnapsOntoTheMasterPaddleOnlyWhenClose()
        {
            using (InteractionApplication app = NewApp(new SampleModule()))
            {
                PaddleInfo info = new PaddleInfo(app, "base", "info");
                BuilderInteraction builder = new BuilderInteraction(app, app.AddModel("arrow.mesh", null, "master"), "master",
                    app.LoadParticleSystemScript("Sparkles"), true, info);
                BuilderPart near = (BuilderPart)builder.AddPart(builder.MasterPaddle, "wheel.png", "wheel.mesh", "wheel", "2", 0, info);
                BuilderPart far = (BuilderPart)builder.AddPart(builder.MasterPaddle, "seat.png", "seat.mesh", "seat", "3", 1, info);
                // Twenty updates of 0.1 s each. Every marker is seen again each frame, so the part
                // paddles stay 50 and 500 away from the master.
                for (int frame = 0; frame < 20; frame++)
                {
                    See(builder.MasterPaddle.models[0], Pose(0, 0, 0));
                    See(near.Paddle.models[0], Pose(50, 0, 0));
                    See(far.Paddle.models[0], Pose(500, 0, 0));
                    app.UpdateModels(0.1f);
                    builder.Update(0.1f);
                }
                // The near part has snapped: closeScale is 1, its solid model is hidden and the
                // x-ray copy keeps its default materials. The far part stays at 0 and keeps its
                // solid model shown.
                Assert.Equal(1f, near.closeScale);
                Assert.False(near.SolidModel.Visible);
                Assert.Equal(near.defaultMat, near.XrayMaster.GetMaterials());
                Assert.Equal(0f, far.closeScale);
                Assert.True(far.SolidModel.Visible);
                // A builder without a particle system.
                new BuilderInteraction(app, app.AddModel("arrow.mesh", null, "4"), "4", null, false, info,
                    app.AddModel("ring.mesh", null, "4"), "BuilderRingGreen", "BuilderRingGray", null, null);
            }
        }
    }
}
