/*
 * Defines a callback type that takes one untyped value and returns nothing.
 */
namespace GarraRa.CE.Library
{
    public delegate void ObjectCallback(object value);
}
