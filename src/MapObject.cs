/*
 * Serializable size record: a width and height plus width and height offsets that default to zero
 * when omitted.
 */
using UnityEngine;
[System.Serializable]
public class MapObject
{
    public int width, height;
    public int deltaWidth, deltaHeight;

    public MapObject(int width, int height, int deltaWidth = 0, int deltaHeight = 0)
    {
        this.width = width;
        this.height = height;
        this.deltaWidth = deltaWidth;
        this.deltaHeight = deltaHeight;
    }

    public MapObject()
    {
    }
}
