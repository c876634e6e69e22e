/*
 * Plays the game's sounds through six audio sources, and other code reaches the single instance
 * through the static NoRepeat. Every play method except PlayError starts a clip only when its
 * source is idle and the land and naval combat source has a volume above zero. A call made while a
 * sound is already playing is therefore dropped rather than cutting that sound off. Start loads
 * the volume from Options, and Volume later sets all six sources to one level.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {
 
   public AudioClip[]  combatSound;
   public AudioClip[]  movementSound;
   public AudioClip    paraDrop;
   public AudioClip    errorSound;
   public AudioClip    constructionSound;
   public AudioClip    searchPlane; 
   public AudioClip    message;
   public AudioClip    mouseClick;

   public static SoundManager NoRepeat = null;

   public AudioSource  audioSourceMove;
   public AudioSource  audioSourceCombatLandNaval;
   public AudioSource  audioSourceLandNaval;
   public AudioSource  audioSourceMouse;

   public AudioSource  audioSourceAir;
   public AudioSource  audioSourceCombatAir;

   const int MoveNaval = 6;
   const int SupplyTruck = 9;
   
   void Awake () {
      // The first instance to wake becomes NoRepeat; any later instance destroys its own object,
      // so calls keep going to the first one.
      if (NoRepeat == null) {
         NoRepeat = this;
      }
      else {
          if (NoRepeat != this) {
              Destroy(gameObject);
          }
      }
   }

   void Start () {
      audioSourceMouse.clip = mouseClick;

      audioSourceMove.volume = Options.VolumeSound;
      audioSourceCombatLandNaval.volume = Options.VolumeSound;
      audioSourceLandNaval.volume = Options.VolumeSound;
      audioSourceMouse.volume = Options.VolumeSound;
      audioSourceAir.volume = Options.VolumeSound;
      audioSourceCombatAir.volume = Options.VolumeSound;
   }

   void Update () {
      // The click plays on left button down only while the option is on and the mouse source is
      // not muted.
      if (Input.GetMouseButtonDown(0)) {
         if (Options.MouseClick && (audioSourceMouse.volume > 0.0f)) {
            audioSourceMouse.Play();
         }
      }
   }


   public void PlayLandCombat() {
      if (!audioSourceCombatLandNaval.isPlaying && (audioSourceCombatLandNaval.volume > 0.0f)) {
         // The integer form of Random.Range excludes its upper bound, so this picks one of clips 0
         // to 5.
         audioSourceCombatLandNaval.clip = combatSound[Random.Range(0,6)];
         audioSourceCombatLandNaval.Play();
      }
   }


   public void PlayBombingCombat() {
      if (!audioSourceCombatAir.isPlaying && (audioSourceCombatLandNaval.volume > 0.0f)) {
         // Picks clip 7 or 8, since the upper bound of 9 is excluded.
         audioSourceCombatAir.clip = combatSound[Random.Range(7, 9)];
         audioSourceCombatAir.Play();
      }
   }

   /// <summary>
   /// Strategic bombing, bombing, air to air and air to naval all share audioSourceCombatAir, so
   /// while any one of them plays, the others are skipped.
   /// </summary>
   public void PlayStratBomb() {
      if (!audioSourceCombatAir.isPlaying && (audioSourceCombatLandNaval.volume > 0.0f)) {
         audioSourceCombatAir.clip = combatSound[10];
         audioSourceCombatAir.Play();
      }
   }

   public void PlayA2ACombat() {
      if (!audioSourceCombatAir.isPlaying && (audioSourceCombatLandNaval.volume > 0.0f)) {
         audioSourceCombatAir.clip = combatSound[11];
         audioSourceCombatAir.Play();
      }
   }


   public void PlayNavalSurfaceCombat() {
      if (!audioSourceCombatLandNaval.isPlaying && (audioSourceCombatLandNaval.volume > 0.0f)) {
         audioSourceCombatLandNaval.clip = combatSound[12];
         audioSourceCombatLandNaval.Play();
      }
   }

   public void PlayCVorAirToNavalCombat() {
      if (!audioSourceCombatAir.isPlaying && (audioSourceCombatLandNaval.volume > 0.0f)) {
         audioSourceCombatAir.clip = combatSound[13];
         audioSourceCombatAir.Play();
      }
   }


   public void PlayMovement(int unitKind) {
      if (!audioSourceMove.isPlaying && (audioSourceCombatLandNaval.volume > 0.0f)) {
         // Kind.MoveSound maps the unit kind to a slot in movementSound.
         audioSourceMove.clip = movementSound[Kind.MoveSound[unitKind]];
         audioSourceMove.Play();
      }
   }
   
   public void PlayMovementNaval(){
      if (!audioSourceMove.isPlaying && (audioSourceCombatLandNaval.volume > 0.0f)) {
         audioSourceMove.clip = movementSound[MoveNaval];
         audioSourceMove.Play();
      }
   }

   public void PlayEmbark() {
      if (!audioSourceMove.isPlaying && (audioSourceCombatLandNaval.volume > 0.0f)) {
         audioSourceMove.clip = movementSound[10];      // embark sound
         audioSourceMove.Play();
      }
   }
   
   public void PlayRail() {
      if (!audioSourceMove.isPlaying && (audioSourceCombatLandNaval.volume > 0.0f)) {
         audioSourceMove.clip = movementSound[8];      // rail sound
         audioSourceMove.Play();
      }
   }

   public void PlaySupplyTruck() {
      if (!audioSourceMove.isPlaying && (audioSourceCombatLandNaval.volume > 0.0f)) {
         audioSourceMove.clip = movementSound[SupplyTruck];
         audioSourceMove.Play();
      }
   }

   /// <summary>
   /// Unlike the other methods, this plays without checking isPlaying, so it replaces any
   /// construction or message clip playing on the same source. It is gated on the mouse source's
   /// volume instead.
   /// </summary>
   public void PlayError() {
      if (audioSourceMouse.volume > 0.0f) {
         audioSourceLandNaval.clip = errorSound;
         audioSourceLandNaval.Play();
      }
   }

   public void PlayParadrop () {
      if (!audioSourceAir.isPlaying && (audioSourceCombatLandNaval.volume > 0.0f)) {
         audioSourceAir.clip = paraDrop;
         audioSourceAir.Play();
      }
   }

   public void PlayConstruction () {
      if (!audioSourceLandNaval.isPlaying && (audioSourceCombatLandNaval.volume > 0.0f)) {
         audioSourceLandNaval.clip = constructionSound;
         audioSourceLandNaval.Play();
      }
   }

   public void PlaySearchPlane () {
      if (!audioSourceAir.isPlaying && (audioSourceCombatLandNaval.volume > 0.0f)) {
         audioSourceAir.clip = searchPlane;
         audioSourceAir.Play();
      }
   }
   
   public void PlayMessage () {
      if (!audioSourceLandNaval.isPlaying && (audioSourceCombatLandNaval.volume > 0.0f)) {
         audioSourceLandNaval.clip = message;
         audioSourceLandNaval.Play();
      }
   }

   /// <summary>
   /// Sets every source to the same level; Options.VolumeSound is not written here.
   /// </summary>
   public void Volume (float volume) {
      audioSourceLandNaval.volume = volume;
      audioSourceMove.volume = volume;
      audioSourceAir.volume = volume;
      audioSourceCombatLandNaval.volume = volume;
      audioSourceCombatAir.volume = volume;
      audioSourceMouse.volume = volume;

   }

}
