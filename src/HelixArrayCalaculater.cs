/// <summary>
/// Places numbered kingdoms on a square spiral around kingdom 1: 1 is at (0, 0), 2 east of it at
/// (1, 0), and the spiral turns counter-clockwise, ring by ring: 3 (1, 1), 4 (0, 1), 5 (-1, 1),
/// 6 (-1, 0), 7 (-1, -1), 8 (0, -1), 9 (1, -1), 10 (2, -1)... Ids below 1 sit at (0, 0).
/// </summary>
public static class HelixArrayCalaculater
{
    public static WorldCoordinate GetCoordinate(int id)
    {
        if (id <= 1)
            return new WorldCoordinate(0, 0);

        // Ring r holds the ids from (2r - 1)^2 + 1 to (2r + 1)^2.
        int n = id - 1;
        int ring = 1;
        while ((2 * ring + 1) * (2 * ring + 1) - 1 < n)
            ring++;
        int side = 2 * ring;
        // Steps taken along ring r, starting at (r, -r + 1) just after the previous ring's last id.
        int step = n - ((2 * ring - 1) * (2 * ring - 1) - 1) - 1;
        if (step < side)
            return new WorldCoordinate(ring, -ring + 1 + step);
        step -= side;
        if (step < side)
            return new WorldCoordinate(ring - 1 - step, ring);
        step -= side;
        if (step < side)
            return new WorldCoordinate(-ring, ring - 1 - step);
        step -= side;
        return new WorldCoordinate(-ring + 1 + step, -ring);
    }
}
