/*
 * Builds a width-by-height grid of hex tiles as children of this object, shifting odd rows half a
 * tile so neighbours interlock, and can later destroy that grid or switch off shadow casting for
 * every renderer beneath it.
 */
using UnityEngine;
public class Map: MonoBehaviour {

  public GameObject hexPrefab;
  
  int width = 12;
  int height = 8;
  
  float xOffset = 0.702f;
  float zOffset = 0.612f;
  
  
  
  public void Start () {
  }

    public void StartBuilding()
    {
     
    for(int x=0; x<width; x++){
      for(int y=0; y<height; y++){

        float xPos = x * xOffset;
        // Odd rows shift right by half a column; for example, x=2 and y=1 give xPos = 2 × 0.702 +
        // 0.351 = 1.755.
        if(y%2==1){
          xPos += xOffset/2f;
        }
        
        GameObject hex = Instantiate(hexPrefab, new Vector3(xPos, 0f, y * zOffset), Quaternion.identity);
        hex.name = "HexTile_"+x+"_"+y;
        hex.GetComponent<HexTile>().x = x;
        hex.GetComponent<HexTile>().y = y;
        
        hex.transform.SetParent( this.transform);
        hex.isStatic = true;
      }//for y
    }//for x
  }
    
    public void DestroyMap () {
        int numChildren = transform.childCount;
        
        // Walks from the last child down so that each DestroyImmediate, which removes the child at
        // once, does not shift the indices still to be visited.
        for( int i = numChildren - 1 ; i >= 0 ; i-- ) {
            transform.GetChild(i).gameObject.isStatic = false;
            DestroyImmediate(transform.GetChild(i).gameObject);
        }
    }
    
    public void turnShadowsOFF()
    {
        
        Renderer[] renderers = this.gameObject.GetComponentsInChildren<Renderer>();
        foreach(Renderer ren in renderers)
        {
           ren.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        }
        
    }

}
