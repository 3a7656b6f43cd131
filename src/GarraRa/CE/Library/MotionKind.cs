/*
 * Lists three motion kinds with explicit values, so reordering members leaves their stored numbers
 * unchanged.
 */
namespace GarraRa.CE.Library
{
    public enum MotionKind
    {
        Stationary = 0,
        Accelerated = 1,
        UniformMotion = 2
    }
}
