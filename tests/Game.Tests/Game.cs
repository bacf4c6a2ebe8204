using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Game.Tests
{
    // Starts the game the way the start program does, in a fresh save folder.
    public static class Game
    {
        // An install past its first start.
        public static string Boot()
        {
            NewInstall();
            return PastFirstStart();
        }

        // The first start's language choice (Japanese) and start-up warning, where they show.
        public static string PastFirstStart()
        {
            // When tapping Confirm returns null, the language choice is passed with Decide and the
            // start-up warning with Notice.
            if (Player.Program.Command("tap Confirm") == null) { Player.Program.Command("tap Decide"); Player.Program.Command("tap Notice"); }
            return HostScreen.Print();
        }

        // A new install's first start: the language choice is open.
        public static string NewInstall()
        {
            Reset();
            // A new GUID-named folder each boot, so no save from an earlier boot is read.
            string save = Path.Combine(Path.GetTempPath(), "cation-test-" + Guid.NewGuid().ToString("N"));
            Player.Program.Boot(Path.Combine(AppContext.BaseDirectory, "Resources"), save);
            return HostScreen.Print();
        }

        // What a new process starts with: the engine's (EngineHost.Reset) and the game's statics. Each static field of the
        // game's scripts goes back to its default, then the type's static constructor (its field initializers) runs again,
        // so singletons, caches and flags are as a new run's first access makes them. Left alone: types whose statics are
        // all readonly (constants; .NET keeps them) and compiler-made types (cached lambdas). Reflection cannot run a type
        // initializer twice, so one emitted method calls each of them.
        public static void Reset()
        {
            EngineHost.Reset();
            // The reflection scan runs only once. Later resets reuse s_fields and s_reinit.
            if (s_reinit == null)
            {
                var il = new List<ConstructorInfo>();
                foreach (var t in typeof(GameData).Assembly.GetTypes())
                {
                    // Open generic types have no static storage to set; compiler-made types are
                    // left as they are.
                    if (t.ContainsGenericParameters || t.IsDefined(typeof(CompilerGeneratedAttribute), false)) continue;
                    var fields = t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => !f.IsLiteral && !f.IsInitOnly).ToArray();
                    if (fields.Length == 0) continue;
                    s_fields.AddRange(fields);
                    // Only types with a settable static field get their initializer run again.
                    if (t.TypeInitializer != null) il.Add(t.TypeInitializer);
                }
                // skipVisibility is true so the emitted calls can reach private static
                // constructors.
                var dm = new DynamicMethod("ReinitGameStatics", null, Type.EmptyTypes, typeof(Game).Module, true);
                var g = dm.GetILGenerator();
                // One call per collected initializer, in the order GetTypes gave the types.
                foreach (var c in il) g.Emit(OpCodes.Call, c);
                g.Emit(OpCodes.Ret);
                s_reinit = (Action)dm.CreateDelegate(typeof(Action));
            }
            // Fields are reset before the initializers run, so a field without an initializer ends
            // at its default. Value types get a default instance, references get null.
            foreach (var f in s_fields) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            s_reinit();
        }

        static readonly List<FieldInfo> s_fields = new List<FieldInfo>();
        static Action s_reinit;
    }
}
