using UnityEngine;

namespace QUABETO.Basics
{
    public static class TNBasics
    {
        // World point of the main camera's view at a viewport position ((0, 0) lower left, (1, 1) upper right), on the z = 0 plane
        public static Vector3 GetSpecificWorldPositionXY(Vector2 viewportPosition)
        {
            Vector3 worldPosition = Camera.main.ViewportToWorldPoint(viewportPosition);
            worldPosition.z = 0;
            return worldPosition;
        }
    }
}
