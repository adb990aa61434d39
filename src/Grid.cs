/*
 * Tracks which cells of a 9 by 12 board hold blocks, rebuilt every frame: blocks mark cells
 * through PutTrue, then Update paints the occupancy into a point-filtered texture, destroys every
 * block in any completely filled row, and clears the matrix for the next frame. DestroyBlock lets
 * a block react through a DestroyEffect message.
 */
using UnityEngine;

public class Grid : MonoBehaviour {
    public const int Width = 9;
    public const int Height = 12;
    public static Grid Instance;
    public Color EmptyColor;
    public Color FullColor;
    public Block[,] Matrix = new Block[Width, Height];

    public Texture2D Texture;

    void Start()
    {
        Instance = this;
        Texture = new Texture2D(Width, Height,TextureFormat.ARGB32, false);
        Texture.filterMode = FilterMode.Point;
        Sprite sprite = Sprite.Create(Texture, new Rect(0, 0, Width, Height), new Vector2(0.5f, 0.5f));
        GetComponent<SpriteRenderer>().sprite = sprite;
    }

    void Update()
    {
        Texture.SetPixels(ColorsFromMatrix());
        Texture.Apply();
        
        for (int j=Height-1; j>=0; j--)
        {
            bool fullLine = true;
            for (int i=0; i<Width; i++)
            {
                if (!Matrix[i,j])
                {
                    fullLine = false;
                }
            }
            if(fullLine)
            {
                for (int i=0; i<Width; i++)
                {
                    if(Matrix[i,j])
                    {
                        EffectManager.Instance.Poof(Matrix[i, j].transform.position);
                        DestroyBlock(Matrix[i, j]);
                    }
                }
            }
        }

        ClearMatrix();
    }

    void DestroyBlock(Block block)
    {
        GameObject go = block.gameObject;
        block.DetachFromConnected();
        // A block still being dragged has its spring enabled, so its drag line is hidden here.
        if (go.GetComponent<SpringJoint2D>().enabled)
        {
            DragLine.Instance.HideLine();
        }
        // Optional hook: Tnt explodes and Wood awards wood; blocks without a receiver are
        // unaffected.
        go.SendMessage("DestroyEffect", SendMessageOptions.DontRequireReceiver);
        Destroy(go);
    }

    Color[] ColorsFromMatrix()
    {
        Color[] colors = new Color[Grid.Width * Grid.Height];
        for (int i = 0; i < Width; i++)
        {
            for (int j = 0; j < Height; j++)
            {
                // Index i + j*Width lays cells out row by row, matching SetPixels, which starts at
                // the texture's bottom row.
                colors[i+j*Width] = Matrix[i, j] ? FullColor : EmptyColor;
            }
        }

        return colors;
    }

    public void ClearMatrix()
    {
        for (int i = 0; i < Grid.Width; i++)
        {
            for (int j = 0; j < Grid.Height; j++)
            {
                Matrix[i, j] = null;
            }
        }
    }

    public void PutTrue(Vector3 pos,Block block)
    {
        // Local units are scaled by 100 and offset by half the board: local (0.03, 0.015) gives x
        // = round(3) + 4 = 7 and y = floor(1.5) + 6 = 7.
        Vector3 localPosition = transform.InverseTransformPoint(pos)*50;//meter to pixel
        int x = Mathf.RoundToInt(localPosition.x *2  );
        int y = Mathf.FloorToInt(localPosition.y *2);
        //offset
        x += Width/2;
        y += Height/2;
        if(x>=0 && x<Width && y>=0 && y<Height)//to prevent matrix cashes
            Matrix[x,y] = block;
    }

    public void DestroyInRadius(Vector3 pos, float radius)
    {
        for (int i = 0; i < Width; i++)
        {
            for (int j = 0; j < Height; j++)
            {
                if (Matrix[i,j])
                {
                    // The squared distance is compared with radius/2: for Tnt's radius of 4,
                    // blocks closer than about 1.41 units are destroyed.
                    if((Matrix[i, j].transform.position - pos).sqrMagnitude < radius/2)
                    {
                        DestroyBlock(Matrix[i, j]);
                    }
                }
            }
        }
    }
}
