/*
 * Game manager for the aquarium that moves a fish in and out of the fish editor. GoToFishMaker
 * switches to the editor state and wires the selected fish's body and tail sprites and slider data
 * into FishMaker. ExitFishMaker copies the edited slider string back, repositions the tail and the
 * fish, stores the rendered textures, and returns to the zone.
 */
using UnityEngine;

public class IdleAquarium_GameManager : Idle_GameManager
{
    protected override void Awake()
    {
        base.Awake();

        Debug.Log("Screen Width : " + Screen.width);
    }

    protected override void Update()
    {
        base.Update();
    }

    public void GoToFishMaker()
    {
        SetGameState(GameState.ObjectMaker);

        // Both methods look up the selected producer again, so they act on the same fish only
        // while the selection is unchanged; it must be an IdleAquarium_Fish with at least two
        // parts.
        Idle_Producer selectedProducer = idleZone.GetSelectedProducer();

        ((FishMaker)objectMaker).exitSpriteBody = selectedProducer.producerParts[0];
        ((FishMaker)objectMaker).exitSpriteTail = selectedProducer.producerParts[1];
        ((FishMaker)objectMaker).exitSprites[0] = selectedProducer.producerParts[0];
        ((FishMaker)objectMaker).exitSprites[1] = selectedProducer.producerParts[1];

        ((FishMaker)objectMaker).sliderValuesString = ((IdleAquarium_Fish)selectedProducer).sliderValuesString;
        ((FishMaker)objectMaker).sliderValues = ((IdleAquarium_Fish)selectedProducer).sliderValues;
        // Loads the fish's saved design into the editor's sliders before the player edits it.
        objectMaker.SetSliderValuesFromString(((IdleAquarium_Fish)selectedProducer).sliderValuesString);
    }

    public void ExitFishMaker(Texture2D[] textures)
    {

        IdleAquarium_Fish selectedProducer = (IdleAquarium_Fish)idleZone.GetSelectedProducer();
        // The fish keeps the new design, which is what the zone saves.
        selectedProducer.sliderValuesString = ((FishMaker)objectMaker).sliderValuesString;

        // Reads the slider list FishMaker filled in place, so the tail takes its new position
        // before the fish starts moving.
        selectedProducer.PositionTailRelativeToBody();

        selectedProducer.PositionFish();
        // Order follows the editor's render cameras: index 0 is the body, index 1 the tail.
        selectedProducer.SetFishTextures(textures[0], textures[1]);

        SetGameState(GameState.InZone);

        // Refreshes the producer option labels after returning to the zone.
        idleZone.producerOptions.UpdateLabels();
    }
}
