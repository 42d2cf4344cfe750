/*
 * Fish editor built on ObjectMaker. Before editing starts, IdleAquarium_GameManager.GoToFishMaker
 * points exitSprites at the selected fish's body and tail and hands over that fish's slider string
 * and list. When the player leaves, Exit saves the slider settings, renders each render camera to
 * a texture, shows it on the matching exit sprite, and passes the textures to the game manager's
 * ExitFishMaker, which applies them to the fish.
 */
using System.Collections.Generic;
using UnityEngine;

public class FishMaker : ObjectMaker
{
    public Camera[] renderCameras;
    public GameObject[] exitSprites;

    public Camera renderCameraBody;
    public Camera renderCameraTail;

    public GameObject exitSpriteBody;
    public GameObject exitSpriteTail;

    public string sliderValuesString; //Used to saved the ObjectMaker slider values
    public List<float> sliderValues;

    Texture2D finalBodyTexture;
    Texture2D finalTailTexture;

    /// <summary>
    /// Has room for two textures, so there can be at most two render cameras; slot 0 is the body
    /// and slot 1 the tail, matching renderCameras and exitSprites.
    /// </summary>
    Texture2D[] finalTextures = new Texture2D[2];

    protected override void Awake()
    {
        base.Awake();

        // Part buttons, sliders and value lists are built once, when the editor first shows.
        Init();
    }

    protected override void Start()
    {
        base.Start();


    }

    protected override void Update()
    {
        base.Update();
    }
    public void Exit()
    {
        sliderValuesString = GetSliderValuesString();
        // The list handed to GetSliderValues is the same object as the edited fish's sliderValues,
        // assigned by reference in GoToFishMaker.
        GetSliderValues(sliderValues);

        for (int index = 0; index < renderCameras.Length; index++)
        {
            // Index i of renderCameras, exitSprites and finalTextures belongs to the same part, so
            // exitSprites needs at least as many entries as renderCameras.
            finalTextures[index] = Singleton<CommonFunctions>.Instance.RenderToTexture(renderCameras[index]);
            exitSprites[index].GetComponent<SpriteRenderer>().material.SetTexture("_SecondaryTexture", finalTextures[index]);

        }

        ((IdleAquarium_GameManager)Idle_GameManager.Instance).ExitFishMaker(finalTextures);
    }
}
