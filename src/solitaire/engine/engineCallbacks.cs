/*
 * Lets the game engine reach the rest of the program through one adapter object,
 * mainCardsCallbacks, which answers its requests by reading and changing fields of the owning
 * engine or by forwarding to the engine's mainSystemProcs object. The engineCallbacks interface
 * lists the platform services the engine itself calls: integer values keyed by code, random
 * numbers, resource files and sounds, full screen, cursor and URL launching. Images and sounds are
 * loaded on first request and cached in the engine's arrays. Alerts are stored as text and a query
 * flag, and shown later from those fields.
 */
using tools;
using tools.common;
using tools.platform;


using OpenTK.Graphics.OpenGL;

namespace solitaire.engine
{
  //########################################################################
  internal partial class engine
  {
    public interface engineCallbacks
    {
      int procGetValue(int whatValue);
      void procSetValue(int whatValue, int theValue);
      float procRandom();

      myFile newFileFromResource(string pathName, string fileName);
      mySound newSoundFromResource(string pathName, string fileName);

      bool procFullScreen(int action);
      void procSetCursor(bool visible);
      bool procLaunchURL(string url);
    }

    /// <summary>
    /// Holds one firefly's start and end points, its start tick and previous tick, and 20 X and 20
    /// Y positions.
    /// </summary>
    private class mainFireflyDef
    {
      public int startX;
      public int startY;
      public int endX;
      public int endY;

      public int startTick;
      public int prevTick;

      public int[] locX = new int[20];
      public int[] locY = new int[20];
    }

    private class mainCardsCallbacks : gameEngine.gameCBs
    {
      /// <summary>
      /// Every callback reads or writes this engine's fields, so the constructor's argument must
      /// not be null.
      /// </summary>
      engine theMain;

      public mainCardsCallbacks(engine theMain)
      {
        this.theMain = theMain;
      }

      public int procGetValue(int whatRequest)
      {
        // Each request code maps to one value and any unlisted code returns 0; the current card
        // back is reported as 2 minus engineGameCurBack, so 0 becomes 2 and 2 becomes 0.
        if (whatRequest == gameEngine.REQUEST_CURRENT_TIME)
          return theMain.mainCurTick;
        else if (whatRequest == gameEngine.REQUEST_RANDOM_SEED)
          return theMain.mainSystemProcs.procGetValue(VALUE_RANDOM_SEED);
        else if (whatRequest == gameEngine.REQUEST_NUM_WATER)
          return MAIN_NUM_PIC_WATER;
        else if (whatRequest == gameEngine.REQUEST_NUM_CARD_BACKS)
          return theMain.engineGameNumBacks;
        else if (whatRequest == gameEngine.REQUEST_NUM_BACK_BLENDS)
        {
          // The air back has 24 blend steps, every other back 3.
          if (theMain.engineGameCurBack == MAIN_BACK_AIR)
            return 24;
          return 3;
        }
        else if (whatRequest == gameEngine.REQUEST_CUR_CARD_BACK)
          return 2 - theMain.engineGameCurBack;
        else if (whatRequest == gameEngine.REQUEST_TRUMP)
          return theMain.mainGameInstance.gameGetTrump();
        else if (whatRequest == 7)
        {
          // Request 7 yields 1 when either flag is set, otherwise 0.
          if (theMain.mainSetupOmitRegister || theMain.mainRegAcknowledged)
            return 1;
          return 0;
        }
        return 0;
      }

      public void procSetValue(int whatRequest, int theValue)
      {
        // Only the random seed can be written; other request codes are ignored.
        if (whatRequest == gameEngine.REQUEST_RANDOM_SEED)
          theMain.mainSystemProcs.procSetValue(VALUE_RANDOM_SEED, theValue);
      }

      public myPrefs procGetPrefs()
      {
        return theMain.mainPrefs;
      }

      public int procRandom(int min, int max)
      {
        return theMain.mainSmartRandom(min, max);
      }

      public string newTextFromFile(string fileName)
      {
        // Loads the named file from the "Data" resources and returns its whole text.
        myFile file = theMain.mainSystemProcs.newFileFromResource("Data", fileName);
        string text = file.newTextFromFile();
        return text;        
      }

      public image procGetImage(int imageType, int imageIndex, int[] bounds)
      {
        image theImage;
        // With bounds, this call draws at the given rectangle rather than fetching by type, and
        // returns the speech balloon picture whatever the type.
        if (bounds != null)
        {
          rectDef tempRect = new rectDef(bounds[0], bounds[1], bounds[2], bounds[3]);
          if (imageType == gameEngine.IMAGE_BALLOON)
          {
            // The balloon is drawn larger than the bounds: 4 higher, 19 further left, 21 lower and
            // 13 further right, so a span from 100 to 200 becomes 81 to 213.
            tempRect.top -= 4;
            tempRect.left -= 19;
            tempRect.bottom += 21;
            tempRect.right += 13;
            theMain.mainDraw2DImage(MAIN_MENU_SPEECH_BALLOON, tempRect, null, false);
          }
          else
          {
            // Other types get a black rectangle, and index 1 adds a second one inset by 3 on each
            // side.
            theMain.mainGL.renderDrawRect(tempRect, theMain.mainColorBlack, 5);
            if (imageIndex == 1)
            {
              tempRect.inset(3, 3);
              theMain.mainGL.renderDrawRect(tempRect, theMain.mainColorBlack, 3);
            }
          }
          return theMain.mainMenuPics[MAIN_MENU_SPEECH_BALLOON];
        }
        else if (imageType == gameEngine.IMAGE_SUIT)
        {
          // Suit pictures follow MAIN_MENU_SPLASH_4 in order, so the index picks the slot; loading
          // first ensures the slot is filled before it is read.
          theMain.mainLoadOnDemand(MAIN_MENU_SPLASH_4 + imageIndex);
          theImage = theMain.mainMenuPics[MAIN_MENU_SPLASH_4 + imageIndex];
        }
        else if (imageType == gameEngine.IMAGE_BALLOON)
        {
          theMain.mainLoadOnDemand(MAIN_MENU_SPEECH_BALLOON);
          theImage = theMain.mainMenuPics[MAIN_MENU_SPEECH_BALLOON];
        }
        else if (imageType == gameEngine.IMAGE_HAND)
        {
          theMain.mainLoadOnDemand(MAIN_MENU_CURSOR);
          theImage = theMain.mainMenuPics[MAIN_MENU_CURSOR];
        }
        else if (imageType == gameEngine.IMAGE_FIREFLY)
        {
          theMain.mainLoadOnDemand(MAIN_MENU_FIREFLY);
          theImage = theMain.mainMenuPics[MAIN_MENU_FIREFLY];
        }
        else
          theImage = theMain.mainGetGameImage(imageType, imageIndex);
        return theImage;
      }

      public void procPlaySound(int whichSound)
      {
        // Mute codes only set or clear the flag and play nothing.
        if (whichSound == gameEngine.SOUND_MUTE_ON)
        {
          theMain.mainMuteSound = true;
          return;
        }
        else if (whichSound == gameEngine.SOUND_MUTE_OFF)
        {
          theMain.mainMuteSound = false;
          return;
        }
        else if (theMain.mainInSplash || theMain.mainMuteSound ||
          theMain.mainGameInstance.gameGetPreference(gameEngine.GAME_PREF_MUTE_ON))
          return;

        // A sound played at tick 100 ignores further requests for that same sound until tick 105.
        if (theMain.mainCurTick < theMain.mainSoundTime[whichSound])
          return; // throttle the sounds a little.

        theMain.mainSoundTime[whichSound] = theMain.mainCurTick + 5;
        // Loaded from "Sounds" on first use; if loading gives null, nothing plays and the next
        // request tries again.
        if (theMain.mainSounds[whichSound] == null)
          theMain.mainSounds[whichSound] = theMain.mainSystemProcs.newSoundFromResource("Sounds", mainStrSounds[whichSound]);
        if (theMain.mainSounds[whichSound] != null)
          theMain.mainSounds[whichSound].play();
      }

      public void procAlert(string message, bool queryUser)
      {
        if (message != null)
        {
          // The old rendered alert is disposed so the new message gets drawn; a null message
          // leaves the current alert unchanged.
          if (theMain.mainGLStringAlert != null)
          {
            theMain.mainGLStringAlert.dispose();
            theMain.mainGLStringAlert = null;
          }
          if (theMain.mainAlertText != null)
            theMain.mainAlertText = null;
          theMain.mainAlertText = message;
          theMain.mainAlertIsQuery = queryUser;
        }
      }
    }

    //########################################################################
  }
  //########################################################################
}
