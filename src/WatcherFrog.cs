/*
 * Tracks how long creatures stay outside the region where they were first seen and harms them
 * after a while. NativeFrog records the creature's region when it is constructed. As an updatable
 * object, it builds up poison on each update the creature spends elsewhere, then randomly stuns
 * the creature or drains its health once the poison passes 3. NativeFrogOld is a Watcher.Frog
 * subclass that realizes its own abstract creature at construction, stores the world's region and
 * logs each step with caller information.
 */
using RWCustom;
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using static WatcherQOL.Plugin;

namespace WatcherQOL;

internal class NativeFrog : UpdatableAndDeletable
{
    public Creature crit;
    public Region NativeRegion;
    public float poison;

    public NativeFrog(Creature crit)
    {
        this.crit = crit;
        NativeRegion = crit?.room?.world?.region;
    }

    public bool inNativeRegion
    {
        get
        {
            if (NativeRegion == null || crit == null) return true; // error, test result failed

            // Prefers the realized room's region and falls back to the abstract room's, so a
            // creature without a realized room is still judged.
            if (crit.room != null && crit.room.world != null && crit.room.world.region != null) return crit.room.world.region == NativeRegion;
            if (crit.abstractCreature != null && crit.abstractCreature.Room != null && crit.abstractCreature.Room.world != null && crit.abstractCreature.Room.world.region != null) return crit.abstractCreature.Room.world.region == NativeRegion;

            return true; // error, test result failed
        }
    }

    public override void Update(bool eu)
    {
        base.Update(eu);

        if (crit == null)
        {
            Destroy();
        }

        // Logs the native and current region names on each update the creature spends outside its
        // region.
        if (!inNativeRegion) IngameAdvancedLog("Native region: " + Region.GetRegionFullName(NativeRegion?.name, null) + "\nIn: " + Region.GetRegionFullName(crit?.room?.world?.region?.name, null));
        
        if (!inNativeRegion)
        {
            // A creature with no realized room also counts as elsewhere here, because its null
            // region differs from NativeRegion.
            if (NativeRegion != null && (crit.room?.world?.region != NativeRegion))
            {
                // Poison only grows: at 0.01 per update it passes 3 after about 300 updates away,
                // and returning home stops the harm without resetting the count.
                poison += 0.01f;
                IngameAdvancedLog("Poison: " + poison);
            }
            
            if (poison > 3 && crit.State != null)
            {
                // Each harmful update draws fresh random values. A creature below half health has
                // a 12% chance to be stunned; otherwise there is a 60% chance to scale its health
                // by 0.995 or 0.99 with equal odds.
                if (UnityEngine.Random.value < 0.12f && (crit.State as HealthState).health < 0.5f) crit.Stun(1);
                else if (UnityEngine.Random.value < 0.6f)
                {
                    (crit.State as HealthState).health *= UnityEngine.Random.value > 0.5f ? 0.995f : 0.99f;
                }
            }
        }
    }
}

public class NativeFrogOld : Watcher.Frog
{
    public Region NativeRegion { get; set; }

    public bool? inNativeRegion
    {
        get
        {
            // Unlike NativeFrog, an unknown region gives null rather than true.
            if (NativeRegion == null) return null; // error, test result failed

            if (room != null && room?.world != null && room?.world?.region != null) return room?.world?.region == NativeRegion;
            if (abstractCreature != null && abstractCreature?.Room != null && abstractCreature?.Room?.world != null && abstractCreature?.Room?.world?.region != null) return abstractCreature.Room.world.region == NativeRegion;

            return null; // error, test result failed
        }
    }

    /// <summary>
    /// Writes the message to the Unity logger, prefixed with the call site and member name that the
    /// caller-info attributes fill in.
    /// </summary>
    private void Log(string msg, [CallerLineNumber] int lineNumber = 0, [CallerMemberName] string caller = null)
    {
        Debug.unityLogger?.Log(
            $"<LINE {lineNumber}, {caller ?? "?"}>" +
            "\nMESSAGE:\t" + msg +
            "\n\n");
    }

    private void Log(Exception error, [CallerLineNumber] int lineNumber = 0, [CallerMemberName] string caller = null)
    {
        // Falls back to the exception's source and target method when no caller name is given.
        Debug.unityLogger?.Log(
            $"<LINE {lineNumber}, {caller ?? error.Source + ", " + error.TargetSite.Name}>" +
            "\nERROR:\t" + error.ToString() +
            "\n\n");
    }

    public float poison = 0f;

    public NativeFrogOld(AbstractCreature absCrit, World world) : base(absCrit, world)
    {
        Log(absCrit == null ? "Abstract creature null" : "Abstract frog exists");
        if (absCrit != null)
        {
            Log(base.graphicsModule == null ? "Graphics null" : "Graphics exist");

            Log("Realizing");
            // Realizes the abstract creature and then places it in its room, logging before and
            // after each step.
            base.abstractCreature.Realize();
            Log("Realizing in room");
            base.abstractCreature.RealizeInRoom();
            Log("Realized");

            Log(base.abstractCreature?.realizedCreature == null ? "Frog null" : "Frog exists");
            if (world != null)
            {
                Log("World exists");
                // The native region is the region of the world the frog is constructed in; it
                // stays null when there is no world.
                NativeRegion = world.region;
            }
        }
        Log(NativeRegion == null ? "Unknown region" : NativeRegion?.name);
    }
}
