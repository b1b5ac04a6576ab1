/*
 * Three shape kinds are available: Box, Circle and CircleIndicator.
 */
namespace MobileApp
{
    public enum ShapeType
    {
        Box,
        Circle,
        CircleIndicator
    }
}
