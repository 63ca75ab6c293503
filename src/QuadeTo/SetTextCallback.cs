/*
 * Declares a delegate type that takes one string and returns nothing.
 */
namespace QuadeTo
{
    internal delegate void SetTextCallback(string text);
}
