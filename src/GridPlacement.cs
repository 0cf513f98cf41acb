using System;
using Combat;
using UnityEngine;
using UnityEngine.UI;

public class GridPlacement : MonoBehaviour
{
    public HorizontalGrid horizontalPlacement;
    public VerticalGrid verticalPlacement;

    public GameObject resident;
    static System.Random rand = new System.Random();
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public GridPlacement(HorizontalGrid horizontalPlacement, VerticalGrid verticalPlacement)
    {
        this.horizontalPlacement = horizontalPlacement;
        this.verticalPlacement = verticalPlacement;
    }

    /// <summary>
    /// Moving something onto the cell makes it the resident and tints the cell green; a trap uses
    /// green 55 instead of 200.
    /// </summary>
    public void MoveToPlacement(GameObject gameObject)
    {
        resident = gameObject;
        gameObject.transform.position = transform.position;
        byte green = 200;
        if (resident.GetComponent<Trap>() != null)
        {
            green = 55;
        }
        ChangeGridColor(new Color32(0, green, 0, 200));
    }

    /// <summary>
    /// Disabled colour is set too, so the tint also shows after the button is turned off.
    /// </summary>
    public void ChangeGridColor(Color32 newColor)
    {
        var grid = GetComponent<Button>();
        ColorBlock cb = grid.colors;
        // Set the desired colors
        cb.normalColor = newColor;
        cb.disabledColor = newColor;
        
        grid.colors = cb; 

    }

    /// <summary>
    /// Disabling paints the cell black; enabling leaves the colour as it is.
    /// </summary>
    public void ToggleGridButton(bool enabled)
    {
        GetComponent<Button>().interactable = enabled;
        if (!enabled)
        {
            ChangeGridColor(Color.black);
        }
    }

    /// <summary>
    /// Picks each axis independently and uniformly from all values of its enum.
    /// </summary>
    public void RandomizeGrid()
    {
        // Get the enum values as an array
        Array horizontalValues = Enum.GetValues(typeof(HorizontalGrid));
        Array verticalValues = Enum.GetValues(typeof(VerticalGrid));

        // Generate a random index within the range of the enum values
        int horizontalIndex = rand.Next(horizontalValues.Length);
        int verticalIndex = rand.Next(verticalValues.Length);

        // Assign the enum value at each random index to horizontalPlacement and verticalPlacement
        horizontalPlacement = (HorizontalGrid)horizontalValues.GetValue(horizontalIndex);
        verticalPlacement = (VerticalGrid)verticalValues.GetValue(verticalIndex);
    }
    
    
    // Update is called once per frame
    void Update()
    {
        
    }
}
