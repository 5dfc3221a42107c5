/*
 * Swaps the renderer's shared material for one taken from the water or grass arrays, turns the
 * object about its Y axis in 60-degree steps, and bends a copy of its mesh along a chosen axis.
 * change and changeGrass pick the material by index, so an index outside the array throws. BendHex
 * reads rotate, fromPosition and axis, and keeps the copy it made in mesh so that the next call
 * can replace it.
 */
using UnityEngine;

public class ChangeTexture : MonoBehaviour
{
    public Material[] water;
    public Material[] grass;
    public Renderer rend;
    public Transform trans;
    /// <summary>
    /// Total bend in degrees. Each vertex gets a share of it in proportion to its position along
    /// the bend length.
    /// </summary>
    public float rotate = 90;
    /// <summary>
    /// Sets where the unbent point lies along the length. At 0, offset_to_zero is height/2; at 1 it
    /// is -height/2; at 0.5 it is 0, the middle.
    /// </summary>
    public float fromPosition = 0.5f;

    public enum BendAxis
    {
        X,      // X axis
        Y,      // Y axis
        Z       // Z axis
    }
    public BendAxis axis;

    Mesh mesh;
    Vector3[] vertices;

    public void change(int i)
    {
        // Assigning sharedMaterial sets the renderer's material without creating a per-renderer
        // material instance.
        rend = GetComponent<Renderer>();
        rend.sharedMaterial = water[i];
    }

    public void changeGrass(int i)
    {
        rend = GetComponent<Renderer>();
        rend.sharedMaterial = grass[i];
    }

    public void RotateRight()
    {
        // Logs the quaternion's y component, which is not an angle in degrees.
        trans = GetComponent<Transform>();
        Debug.Log(this.transform.rotation.y);
        // Multiplying on the right applies the turn in the object's local frame, so repeated calls
        // add up 60 degrees at a time.
        trans.rotation *= Quaternion.Euler(0f, 60f, 0f);
        
    }

    public void RotateLeft()
    {
        trans = GetComponent<Transform>();
        Debug.Log(this.transform.rotation.y);
        trans.rotation *= Quaternion.Euler(0f, -60f, 0f);
    }

    public void BendHex()
    {
        // Bends a copy so other objects sharing the mesh asset stay unchanged; later calls start
        // from the already bent copy, so bends add up, and the copy they replace is destroyed.
        Mesh bent = mesh;
        mesh = Instantiate(GetComponent<MeshFilter>().sharedMesh);
        if (bent) Destroy(bent);
        vertices = mesh.vertices;

        if (axis == BendAxis.X)
        {
            float height = mesh.bounds.size.z;
            for (int i = 0; i < vertices.Length; i++)
            {
                // Example with rotate 90, height 2 and fromPosition 0.5: offset_to_zero is 0, so a
                // vertex at z 1 gets pos_z 1 and angle -45 * (1/2) = -22.5 degrees.
                float offset_to_zero = Mathf.Lerp(height / 2, -height / 2, fromPosition);
                float pos_z = vertices[i].z + offset_to_zero;
                float angle = (-rotate / 2f) * (pos_z / height);
                pos_z -= 2 * vertices[i].x * Mathf.Cos((90f - angle) * Mathf.Deg2Rad);
                vertices[i].x += pos_z * Mathf.Sin((angle) * Mathf.Deg2Rad);
                vertices[i].z = pos_z * Mathf.Cos((angle) * Mathf.Deg2Rad) - offset_to_zero;
            }
        }
        else if (axis == BendAxis.Y)
        {
            float height = mesh.bounds.size.z;
            for (int i = 0; i < vertices.Length; i++)
            {
                float offset_to_zero = Mathf.Lerp(height / 2, -height / 2, fromPosition);
                float pos_z = vertices[i].z + offset_to_zero;
                float angle = (-rotate / 2f) * (pos_z / height);
                pos_z -= 2 * vertices[i].y * Mathf.Cos((90f - angle) * Mathf.Deg2Rad);
                vertices[i].y += pos_z * Mathf.Sin((angle) * Mathf.Deg2Rad);
                vertices[i].z = pos_z * Mathf.Cos((angle) * Mathf.Deg2Rad) - offset_to_zero;
            }
        }
        else if (axis == BendAxis.Z)
        {
            // The Z case measures its length along x and displaces y, so x takes the role that z
            // has in the other two cases.
            float height = mesh.bounds.size.x;
            for (int i = 0; i < vertices.Length; i++)
            {
                float offset_to_zero = Mathf.Lerp(height / 2, -height / 2, fromPosition);
                float pos_z = vertices[i].x + offset_to_zero;
                float angle = (-rotate / 2f) * (pos_z / height);
                pos_z -= 2 * vertices[i].y * Mathf.Cos((90f - angle) * Mathf.Deg2Rad);
                vertices[i].y += pos_z * Mathf.Sin((angle) * Mathf.Deg2Rad);
                vertices[i].x = pos_z * Mathf.Cos((angle) * Mathf.Deg2Rad) - offset_to_zero;
            }
        }
        // Assign the bended mesh
        GetComponent<MeshFilter>().sharedMesh = mesh;
        // mesh.vertices hands back a copy, so the edited array only takes effect once it is
        // written back. Recalculating the bounds then keeps culling in step with the bent shape.
        mesh.vertices = vertices;
        mesh.RecalculateBounds();
    }
}
