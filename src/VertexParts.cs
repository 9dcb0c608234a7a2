/*
 * Declares three empty structs for vertex data, holding no fields.
 */
namespace Vertices
{
    internal struct VertexPosition
    {
    }

    internal struct VertexNormal
    {
    }

    internal struct VertexColor
    {
    }
}
