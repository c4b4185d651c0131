/*
 * Exposes a scene's marker models, keyboard and joystick input, sounds, particle systems, lights
 * and camera through one object that forwards most work to the owning InteractionApplication.
 * Models are held twice, in an insertion-ordered list for index access and in a name table for
 * lookup, and Add fills both. Sounds started by PlaySound are tracked in calledSounds by audio id.
 * The audio system reports each finished sound to SoundComplete, which restarts, keeps or forgets
 * the entry, and the duplicate checks in PlaySound and ResetPlaySoundOnce read that same table.
 * Joystick, sound and some light work runs inside app.RunUnrestrictedProcess, whose returned
 * object is cast back to the result type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Zalralix.Unleashed.Core.Logic;
using Zalralix.Maths;
using Axiom.Core;
using Axiom.Input;
using System.IO;
using Axiom.Graphics;
using Zalralix.Unleashed.Core;
using System.Runtime.InteropServices;
using Zalralix.Audio;

namespace Zalralix.Unleashed.Core
{
    /// <summary>
    /// Is also the completion callback handed to app.audioSystem.Load, so the audio system calls
    /// SoundComplete on this instance for every sound it loads here.
    /// </summary>
    class MarkerCollection : IPortal2, IAudioCompleteCallback
    {
        /// <summary>
        /// Four 32-bit unsigned fields laid out in order fill the declared 16 bytes that joyGetPos
        /// writes into.
        /// </summary>
        [StructLayout ( LayoutKind.Sequential, Size = 16 )]
        private struct JOYINFO {
            public uint wXpos;
            public uint wYpos;
            public uint wZpos;
            public uint wButtons; }

        /// <summary>
        /// Win32 joystick query; a return of 0 means the read succeeded, and the callers below
        /// treat any other value or any exception as no input.
        /// </summary>
        [DllImport ( "winmm.dll", EntryPoint = "joyGetPos" )]
        private static extern int joyGetPos ( int uJoyID, ref JOYINFO pji );

        /// <summary>
        /// Name-keyed view of the same models as modelList; a lookup of an unknown name yields
        /// null.
        /// </summary>
        private Hashtable modelsByName = new Hashtable ();
        private ArrayList modelList = new ArrayList ();
        private InteractionApplication app;

        /// <summary>
        /// Maps the id returned by app.audioSystem.Load to its Sound. Every access is inside lock
        /// (calledSounds) because SoundComplete, the audio system's callback, changes it too.
        /// </summary>
        private Dictionary<int, ISound2> calledSounds = new Dictionary<int, ISound2> ();

        public MarkerCollection ( InteractionApplication app )
        {
            this.app = app;
        }

        #region IPortal1 Members

        /// <summary>
        /// Drops the references only; any later call that reads modelsByName, modelList or app
        /// throws NullReferenceException.
        /// </summary>
        public void Dispose ()
        {
            modelsByName = null;
            modelList = null;
            app = null;
        }

        public IModel1 this [ string name ]
        {
            get
            {
                // The Hashtable indexer returns null for a missing name, and the as cast also
                // turns a non-IModel1 value into null.
                return modelsByName [ name ] as IModel1;
            }
        }

        public IModel1 this [ int index ]
        {
            get
            {
                return modelList [ index ] as IModel1;
            }
        }

        public int Count
        {
            get { return modelList.Count; }
        }

        public void Add ( IModel1 model )
        {
            // The list is appended before the name is added, so a duplicate name makes
            // Hashtable.Add throw after the model is already in modelList.
            modelList.Add ( model );
            modelsByName.Add ( model.Name, model );
        }

        public bool GetClosestPair ( out IModel1 m1, out IModel1 m2 )
        {
            // Copies the list into a typed array; the copy throws InvalidCastException if any
            // stored element is not an IModel1.
            return GetClosestPair ( ( IModel1 [] ) modelList.ToArray ( typeof ( IModel1 ) ), out m1, out m2 );
        }

        /// <summary>
        /// Gets the two closest markers in the array at distance greater then 0, returns true or false depending if this was possible and sets m1 and m2 appropriately
        /// </summary>
        public bool GetClosestPair ( IModel1 [] models, out IModel1 m1, out IModel1 m2 )
        {
            // -1 marks that no visible pair has been measured yet; any real squared distance is 0
            // or more.
            float closest = -1;
            int ind1 = 0;
            int ind2 = 0;
            bool equal=false;
            for ( int i = 0; i < models.Length; i++ )
            {
                // j < i visits each unordered pair once and never pairs a model with itself.
                for ( int j= 0; j < i; j++ )
                {
                    if ( models[i].Marker.Visible && models[j].Marker.Visible )
                    {
                        if ( closest == -1 )
                        {
                            ind1 = i;
                            ind2 = j;
                            // Squared lengths order pairs the same way as true distances without a
                            // square root.
                            closest = ( models [ i ].Marker.Position - models [ j ].Marker.Position ).LengthSquared;
                        }
                        else
                        {
                            float distance = ( models [ i ].Marker.Position - models [ j ].Marker.Position ).LengthSquared;
                            // With <= a later pair at the same distance replaces the earlier one
                            // and sets equal; a strictly closer pair clears it. Squared distances
                            // 4, 1, 1 end with equal true and a false result, while 1, 1, 0.5 end
                            // with equal false and the 0.5 pair.
                            if ( distance <= closest )
                            {
                                ind1 = i;
                                ind2 = j;
                                if ( distance == closest )
                                    equal = true;
                                else
                                    equal = false;
                                closest = distance;
                            }
                        }
                    }
                }
            }
            // Fails when no two models are visible (closest still -1), when the nearest visible
            // markers coincide (closest 0), or when the last minimum was tied.
            if ( closest > 0 && !equal )
            {
                m1 = models [ ind1 ];
                m2 = models [ ind2 ];
                return true;
            }
            else
            {
                m1 = null;
                m2 = null;
                return false;
            }

        }

        public void DebugOutput ( string value ) => DebugOutput<string> ( value );

        public void DebugOutput<T> ( T value )
        {
            // The delegate's null return is ignored; only the side effect of app.DebugOutput
            // matters.
            app.RunUnrestrictedProcess ( delegate
            {
                app.DebugOutput<T> ( value );
                return null;
            });
        }

        /// <summary>
        /// Tests one bit of the button mask of joystick 0; button 2 checks mask value 1 &lt;&lt; 2
        /// = 4.
        /// </summary>
        public bool JoystickButtonState ( int button )
        {
            return ( bool ) app.RunUnrestrictedProcess ( delegate
            {
                JOYINFO ji = new JOYINFO ();
                try
                {
                    if ( joyGetPos ( 0, ref ji ) == 0 )
                    {
                        // Button indexes outside 0 to 31 wrap, because C# masks an int shift count
                        // to its low five bits.
                        return ( ji.wButtons & ( 1 << button ) ) != 0;
                    }
                }
                catch
                {
                }
                return false;
            });
        }

        /// <summary>
        /// Maps each raw axis of joystick 0 to roughly -1 to 1, with (0, 0) when the read fails or
        /// throws.
        /// </summary>
        public Vector2 JoystickPosition
        {
            get
            {
                return ( Vector2 ) app.RunUnrestrictedProcess ( delegate
                {
                    JOYINFO ji = new JOYINFO ();
                    try
                    {
                        if ( joyGetPos ( 0, ref ji ) == 0 )
                        {
                            Vector2 v = new Vector2 ();
                            // In the default unchecked context the uint subtraction wraps and the
                            // int cast restores the sign: raw 0 gives -32768 and -1.0, raw 32768
                            // gives 0, raw 65535 gives about 0.99997.
                            v.x = ( ( ( int ) ( ji.wXpos - 32768 ) ) / 32768f );
                            v.y = ( ( ( int ) ( ji.wYpos - 32768 ) ) / 32768f );
                            return v;
                        }
                    }
                    catch
                    {
                    }
                    return new Vector2 ( 0, 0 );
                });
            }
        }

        /// <summary>
        /// Returns false for any character GetCode cannot map instead of throwing.
        /// </summary>
        public bool KeyState ( char key )
        {
            KeyCodes c;
            if ( GetCode (key, out c) )
            {
                return app.input.IsKeyPressed ( c );
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Maps a character to its key code case-insensitively: letters and digits by offset, a
        /// fixed set of punctuation and whitespace by the switch.
        /// </summary>
        private bool GetCode(char c, out KeyCodes code)
        {
            char lower = char.ToLower(c);
            // int.MaxValue is the not-found marker that the final comparison checks; a character
            // matching no case leaves it in place.
            code = (KeyCodes)int.MaxValue;
            if (lower >='a' && lower <='z')
            {
                // Relies on KeyCodes.A through Z being consecutive: 'C' lowers to 'c', offset 2,
                // giving KeyCodes.A + 2.
                code = (KeyCodes)(((int)KeyCodes.A) + (lower - 'a'));
                return true;
            }
            else if(lower >= '0' && lower <= '9')
            {
                // Same offset rule for digits, relying on KeyCodes.D0 through D9 being
                // consecutive.
                code = (KeyCodes)(((int)KeyCodes.D0) + (lower - '0'));
			    return true;
            }
            else{
			    switch(lower)
                {
                    case ' ' :
                    {
                        code = KeyCodes.Space;
	                    break;
                    }
                    case ',' :
	                {
                        code = KeyCodes.Comma;
	                    break;
                    }
                    case '.' :
                    {
                        code = KeyCodes.Period;
	                    break;
                    }
                    case '/' :
	                {
                        code = KeyCodes.Slash;
	                    break;
                    }
                    case '\'' :
                    {
                        code = KeyCodes.Quote;
	                    break;
                    }
                    case '-' :
	                {
                        code = KeyCodes.Minus;
	                    break;
                    }
                    case '\n' :
                    {
                        code = KeyCodes.Return;
	                    break;
                    }
                    case '\t' :
	                {
                        code = KeyCodes.Tab;
	                    break;
                    }
                    case ';' :
                    {
                        code = KeyCodes.Semicolon;
	                    break;
                    }
                    case '[' :
	                {
                        code = KeyCodes.LeftBracket;
	                    break;
                    }
                    case ']' :
                    {
                        code = KeyCodes.RightBracket;
	                    break;
                    }
                    case '=' :
	                {
                        code = KeyCodes.Equals;
	                    break;
                    }
                    case '`' :
                    {
                        code = KeyCodes.Grave;
	                    break;
                    }
                }
            }
            return code != (KeyCodes)int.MaxValue;
        }

        public int ModelCount
        {
            get
            {
                return modelList.Count;
            }
        }

        /// <summary>
        /// Looks for a file path first and opens it; if the lookup or the open throws, falls back
        /// to the resource data stream. A null path without an exception returns null, which
        /// callers treat as nothing to play.
        /// </summary>
        private static Stream GetSoundResource ( string name )
        {
            try
            {
                string path = Axiom.Core.ResourceManager.FindCommonResourcePath ( name );
                if ( path != null )
                {
                    return File.OpenRead (path);
                }
            }
            catch(Exception)
            {
                Stream s = Axiom.Core.ResourceManager.FindCommonResourceData ( name );
                if ( s == null )
                {
                    // Neither a file nor resource data exists, so the name is rejected to the
                    // caller.
                    throw new ArgumentException ();
                }
                else
                {
                    return s;
                }
            }
            return null;
        }

        /// <summary>
        /// Validates, refuses duplicates, then loads and registers the sound; returns null when the
        /// same name is already tracked or the resource stream is null.
        /// </summary>
        public ISound1 PlaySound ( string name, float volume, bool serial, SoundBehaviourAtEnd behaviour )
        {
            // Volume must lie in 0 to 1 inclusive; 1.5 or -0.1 throws.
            if ( volume > 1f || volume < 0f )
            {
                throw new ArgumentException ();
            }
            if ( name == null )
            {
                throw new ArgumentNullException ();
            }

            // prevents duplicate playing of non-serial sounds, e.g. multiple instances of 'plop' when player hits power brick

            ISound2 [] currentlyPlaying = SoundsList();
		 	foreach(ISound2 s in currentlyPlaying)
			{
                // A serial request is blocked by any tracked sound of that name, while a
                // non-serial request is blocked only by a tracked non-serial one. Tracked means
                // still in calledSounds, which includes finished PlayOnce sounds until
                // ResetPlaySoundOnce removes them.
                if (serial)
                {
                    if (s.Name == name)
                        return null;
                }
                else
                {
				    if (s.Name == name && s.PlaySerial == false)
					    return null;
                }
			}
            return ( Sound )app.RunUnrestrictedProcess ( delegate
            {
                Stream s = GetSoundResource ( name );
                if ( s == null )
                    return null;
                // Passing this registers SoundComplete as the callback for the new id.
                int sound = app.audioSystem.Load ( s, volume, null, this );
                Sound retval = new Sound ( sound, behaviour, serial );
                retval.sound = sound;
                retval.volume = volume;
                retval.app = app;
                retval.Name = name; 
                // Registering after Load means the id exists before it is stored; Dictionary.Add
                // throws if the audio system reuses an id still in the table.
                lock ( calledSounds )
                {
                    calledSounds.Add ( sound, retval );
                }
                return retval;
            });
        }

        public ISound1 PlaySound ( string name, float volume )
        {
            // One-shot, non-serial sound that ends with StopLoop, so SoundComplete forgets it once
            // finished.
            return PlaySound ( name, volume, false, SoundBehaviourAtEnd.StopLoop, true );
        }

        public ISound1 PlayLoopingSound ( string name, float volume )
        {
            // Serial sound with Loop behaviour, which SoundComplete reloads under the same id each
            // time it ends.
            return PlaySound ( name, volume, true, SoundBehaviourAtEnd.Loop, false );
        }

        /// <summary>
        /// Hides or shows the whole parent scene node, not only the particle system;
        /// SetParticleSystemVisible checks this node state.
        /// </summary>
        public void SetParticleSystemEnabled ( int system, bool value )
        {
            ( ( app.particles [ system ] ).ParentNode as SceneNode ).IsVisible = value;
        }

        public void SetParticleSystemLocation ( int system, Vector3 position ) {
            app.particles [ system ].ParentNode.Position = position;
        }

        public void SetParticleSystemLocation ( int system, Quaternion rotation, Vector3 position ) {
            app.particles [ system ].ParentNode.Orientation = rotation;
            app.particles [ system ].ParentNode.Position = position;
        }

        public void SetParticleSystemLocation ( int system, Matrix4 location ) {
            // Takes the orientation from the matrix's 3x3 rotation part and the position from its
            // translation column.
            Quaternion q = Quaternion.FromRotationMatrix_Static ( location.GetMatrix3() );
            app.particles [ system ].ParentNode.Orientation = q;
            app.particles [ system ].ParentNode.Position = location.Translation;
        }

        public void SetParticleSystemVisible ( int system, bool value ) {
            app.particles [ system ].IsVisible = value;
            // When both the system and its parent node are hidden, the node is reset to its
            // initial state, discarding positions set through SetParticleSystemLocation.
            if ( value == false && ( app.particles [ system ].ParentNode as SceneNode ).IsVisible == false ) {
                app.particles[system].ParentNode.ResetToInitialState();
            }
        }

        public void StopAllSounds ()
        {
            app.RunUnrestrictedProcess ( delegate
            {
			    // Stops sounds in the audio system only; the entries in calledSounds are changed
			    // only through the SoundComplete callbacks that follow.
			    app.audioSystem.StopAll();
                return null;
            });
        }

        public void StopSound ( int sound )
        {
            app.RunUnrestrictedProcess ( delegate
            {
                app.audioSystem.Stop ( sound );
                return null;
            });
        }

        /// <summary>
        /// Enabling creates the light under this name if it is missing; disabling a missing light
        /// does nothing.
        /// </summary>
        public void SetSceneLightState ( string name, bool enabled )
        {
            Light l = app.SceneManager.GetLightNull ( name );
            if ( enabled && l == null )
            {
                l = app.SceneManager.CreateLight ( name );
            }
            if ( l != null )
            {
                l.IsVisible = enabled;
            }
        }

        /// <summary>
        /// A light already attached to a node is removed and recreated detached, while an existing
        /// detached light is reused.
        /// </summary>
        public void SetSceneLightState ( string name, Vector3 colour, Vector3 position, float brightness )
        {
            Light light = app.SceneManager.GetLightNull ( name );
            if ( light != null && light.ParentNode != null ) {
                app.SceneManager.RemoveLight ( light );
                light = null;
            }
            app.RunUnrestrictedProcess ( delegate
            {
                if ( light == null ) {
                    light = app.SceneManager.CreateLight ( name );
                }
                return null;
            });
            light.IsVisible = true;
            // Axiom's ColorEx takes alpha first, so the colour vector's x, y and z become red,
            // green and blue at full alpha.
            light.Diffuse = new ColorEx ( 1f, colour.x, colour.y, colour.z );
            light.Specular = light.Diffuse;
            light.Position = position;
            light.Direction = Vector3.UnitY;
            if ( brightness >= 0 )
            {
                // Arguments are range, constant, linear and quadratic falloff; brightness 2 gives
                // 0.005 and 0.0125, so a larger value fades more slowly.
                light.SetAttenuation ( 10000, 1f, 0.01f / brightness, 0.025f / brightness );
                light.Type = LightType.Point;
            }
            else
            {
                // A negative brightness disables falloff, leaving only the constant term.
                light.SetAttenuation ( 10000, 1f, 0f, 0f );
                light.Type = LightType.Point;
            }
        }

        /// <summary>
        /// Keeps the named light attached to the model's scene node, or detached when model is
        /// null, recreating it whenever the current attachment differs.
        /// </summary>
        public void SetSceneLightState ( string name, Vector3 colour, Vector3 position, IModel1 model, float brightness )
        {
            Light l = app.SceneManager.GetLightNull ( name );
            if ( model == null ) {
                if ( l != null && l.ParentNode != null ) {
                    app.SceneManager.RemoveLight ( l );
                    l = null;
                }
            }
            else if ( l != null && l.ParentNode != ( ( MarkerModel ) model ).SceneNode ) {
                app.SceneManager.RemoveLight ( l );
                l = null;
            }
            if ( l == null ) {
                l = app.SceneManager.CreateLight ( name );
                if ( model != null ) {
                    ( ( MarkerModel ) model ).SceneNode.AttachObject ( l );
                }
            }
            l.IsVisible = true;
            l.Diffuse = new ColorEx ( 1f, colour.x, colour.y, colour.z );
            l.Specular = l.Diffuse;
            l.Position = position;
            if ( brightness >= 0 )
            {
                l.SetAttenuation ( 10000, 1f, 0.01f / brightness, 0.025f / brightness );
                l.Type = LightType.Point;
            }
            else
            {
                l.SetAttenuation ( 10000, 1f, 0f, 0f );
                l.Type = LightType.Point;
            }
        }


        public bool ARInterface
        {
            get
            {
                return app.ARInterface;
            }
        }

        public bool ARInterfaceMirrored
        {
            get
            {
                // True only when the AR interface is active and the application is not reflected.
                return ( !app.Reflected && ARInterface );
            }
        }

        public void DisposeGeneratedTextTexture(string texture)
        {
            app.DisposeGeneratedTextTexture(texture);
        }

        public IMaterial1 DuplicateMaterial ( IMaterial1 material )
        {
            return app.DuplicateMaterial ( material );
        }

        public string GenerateTextureFromText(string text, string font)
        {
            return app.GenerateTextureFromText(text,font);
        }

        public bool KeyCodeState ( int keycode )
        {
            // Passes the raw integer straight through as a KeyCodes value with no range check.
            return ( app.input.IsKeyPressed ( (KeyCodes)keycode ) );
        }

        public string LanguageTranslation ( int index )
        {
            return app.LanguageTranslation(index);
        }

        public IMaterial1 LoadMaterial ( string name )
        {
            return app.LoadMaterial ( name );
        }

        public Vector3 CameraDirection
        {
            get
            {
                return app.axiomCamera.DerivedDirection;
            }
        }

        public Vector3 CameraPosition
        {
            get
            {
                return app.axiomCamera.DerivedPosition;
            }
        }

        public float CameraFOV
        {
            get
            {
                // The camera stores radians; π/4 comes back as 45.
                return Utility.RadiansToDegrees ( app.axiomCamera.FieldOfView );
            }
        }

        public Quaternion CameraRotation
        {
            get
            {
                return app.axiomCamera.DerivedOrientation;
            }
        }

        /// <summary>
        /// Same validation, duplicate check and registration as the four-argument overload, plus
        /// the AutoResetPlayOnce flag stored on the new Sound.
        /// </summary>
        public ISound1 PlaySound ( string name, float volume, bool serial, SoundBehaviourAtEnd behaviour, bool autoResetPlayOnce )
        {
            if ( volume > 1f || volume < 0f )
            {
                throw new ArgumentException ();
            }
            if ( name == null )
            {
                throw new ArgumentNullException ();
            }

            // prevents duplicate playing of non-serial sounds
            ISound2 [] currentlyPlaying = SoundsList();
            foreach ( ISound2 s in currentlyPlaying )
            {
                if ( serial )
                {
                    if ( s.Name == name )
                        return null;
                }
                else
                {
                    if ( s.Name == name && s.PlaySerial == false )
                        return null;
                }
            }

            return ( Sound ) app.RunUnrestrictedProcess ( delegate
            {
                Stream s = GetSoundResource ( name );
                if ( s == null )
                    return null;
                int sound = app.audioSystem.Load ( s, volume, null, this );
                Sound retval = new Sound ( sound, behaviour, serial );
                retval.sound = sound;
                retval.volume = volume;
                retval.app = app;
                retval.Name = name;
                retval.AutoResetPlayOnce = autoResetPlayOnce;
                lock ( calledSounds )
                {
                    calledSounds.Add ( sound, retval );
                }
                return retval;
            } );
        }

        /// <summary>
        /// For PlayOnce sounds matching name, or all of them when name is null, removes finished
        /// ones so PlaySound may start them again, and switches playing ones to StopLoop so
        /// SoundComplete removes them when they end.
        /// </summary>
        public void ResetPlaySoundOnce ( string name )
        {
            // Ids are collected first because calledSounds cannot change while SoundsList's
            // snapshot is walked.
            List<int> removelist = new List<int> ();
            List<int> changelist = new List<int> ();
            foreach ( ISound2 s in SoundsList () )
            {
                if ( s.SoundBehaviour == SoundBehaviourAtEnd.PlayOnce )
                {
                    if ( name == null || s.Name == name )
                    {
                        if ( !s.IsPlaying )
                        {
                            removelist.Add ( s.UniqueID );
                        }
                        else
                        {
                            changelist.Add ( s.UniqueID );
                        }
                    }
                }
                lock ( calledSounds )
                {
                    foreach ( int i in removelist )
                    {
                        calledSounds.Remove ( i );
                    }
                    foreach ( int i in changelist )
                    {
                        calledSounds [ i ].SoundBehaviour = SoundBehaviourAtEnd.StopLoop;
                    }
                }
            }
        }

        /// <summary>
        /// Null name means every PlayOnce sound.
        /// </summary>
        public void ResetPlaySoundOnce ()
        {
            ResetPlaySoundOnce ( null );
        }

        /// <summary>
        /// Returns a copy taken under the lock, so callers can iterate while the callback changes
        /// the table.
        /// </summary>
        public ISound2 [] SoundsList ()
        {
            lock ( calledSounds )
            {
                ISound2 [] ret = new ISound2 [ calledSounds.Count ];
                calledSounds.Values.CopyTo ( ret, 0 );
                return ret;
            }
        }

        public ISound2 [] SoundsPlaying ()
        {
            List<ISound2> ret = new List<ISound2> ();
            // Takes the audio system's lock before calledSounds; other code that holds both must
            // use the same order.
            lock ( app.audioSystem.lockflag )
            {
                lock ( calledSounds )
                {
                    foreach ( ISound2 s in calledSounds.Values )
                    {
                        if ( s.IsPlaying )
                        {
                            ret.Add ( s );
                        }
                    }
                    ISound2 [] retval = new ISound2 [ ret.Count ];
                    ret.CopyTo ( retval );
                    return retval;
                }
            }
        }

        #endregion

        /// <summary>
        /// Sets Visible on each model whose name starts with the given prefix, in list order.
        /// </summary>
        public void changeVisibilityOfPaddleModels(bool visible)
        {
            IModel1 model;
            for (int i = 0; i < ModelCount; i++)
            {
                model = modelList[i] as IModel1;
                if (model.Name.StartsWith("XPAT_MOD"))
                {
                    model.Visible = visible;
                }
            }
        }

        /// <summary>
        /// Audio-system callback when a sound ends; returns false only after the same id is
        /// reloaded to loop again, and true otherwise.
        /// </summary>
        public bool SoundComplete ( int id, bool stopLoop )
        {
            lock ( calledSounds )
            {
                ISound2 sound;
                if ( this.calledSounds.TryGetValue ( id, out sound ) )
                {
                    // A Loop sound is restarted under its own id unless the audio system asks for
                    // the loop to stop.
                    if ( sound.SoundBehaviour == SoundBehaviourAtEnd.Loop && !stopLoop )
                    {
                        Stream s = GetSoundResource ( sound.Name );
                        // With no stream to reload, the entry stays in calledSounds and the sound
                        // is reported as finished.
                        if ( s == null )
                            return true;
                        app.audioSystem.ReLoadLooping ( id, s, sound.Volume, null, this );
                        return false;
                    }
                    else if ( sound.SoundBehaviour == SoundBehaviourAtEnd.PlayOnce )
                    {
                        // PlayOnce entries are kept so PlaySound's duplicate check refuses that
                        // name until ResetPlaySoundOnce removes them.
                        return true;
                    }
                    else
                    {
                        calledSounds.Remove ( id );
                        return true;
                    }
                }
                else
                {
                    // Ids not found here still report completion.
                    return true;
                }
            }
        }
    }
}
