/*
 * Keeps one music object alive across scene loads: any later copy destroys itself before doing
 * anything else. The surviving copy starts every AudioSource except the first, with listener
 * volume ignored.
 */
using UnityEngine;
using DG.Tweening;
public class bgmusic : MonoBehaviour
{    
    public static bgmusic instance = null;   
    void Awake()
 {
      if (instance == null)

      instance = this;

      else if (instance != this)         
      {
      Destroy(gameObject);    
      return;
      }
      
      DontDestroyOnLoad(gameObject);
      AudioSource[] sources= GetComponents<AudioSource>();
      for (int i = 0; i < sources.Length; i++)
      {
          if (i!=0)
          {
              sources[i].ignoreListenerVolume=true;
              sources[i].Play();
          }
      }
 }
}
