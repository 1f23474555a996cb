using UnityEngine;

public class BgScrollUV : MonoBehaviour
{
    
  //variable for scrolling, courtesy of Unity
  public float scrollSpeed;
  private Material materialBG;
  private Vector2 savedOffset;
  bool gamePaused;
  // Use this for initialization
  void Start ()
  {
    materialBG = GetComponent<Renderer>().sharedMaterial;
    if(null!=materialBG)
      savedOffset = materialBG.GetTextureOffset ("_MainTex");

    gamePaused = false;
  }
  
  // Update is called once per frame
  void Update ()
  {
    if(gamePaused)
      return;

    if(null!=materialBG)
    {
      float y = Mathf.Repeat (Time.time * scrollSpeed, 1);
      Vector2 offset = new Vector2 (y, savedOffset.y);
      materialBG.SetTextureOffset ("_MainTex", offset);
    }
  }
  
  void OnDisable  ()
  {
    if(null!=materialBG)
      materialBG.SetTextureOffset ("_MainTex", savedOffset);
  }
}
