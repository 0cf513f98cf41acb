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
        byte alpha = 200;
        if (resident.GetComponent<Trap>() != null)
        {
            alpha = 55;
        }
        ChangeGridColor(new Color32(0, alpha, 0, 200));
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
        Array enumValues1 = Enum.GetValues(typeof(HorizontalGrid));
        Array enumValues2 = Enum.GetValues(typeof(VerticalGrid));

        // Generate a random index within the range of the enum values
        int randomIndex1 = rand.Next(enumValues1.Length);
        int randomIndex2 = rand.Next(enumValues2.Length);

        // Select the enum value at the random index
        HorizontalGrid randomGrid1 = (HorizontalGrid)enumValues1.GetValue(randomIndex1);
        VerticalGrid randomGrid2 = (VerticalGrid)enumValues2.GetValue(randomIndex2);

        // Assign the selected value to the horizontalPlacement and verticalPlacement variables
        horizontalPlacement = randomGrid1;
        verticalPlacement = randomGrid2;
    }
    
    
    // Update is called once per frame
    void Update()
    {
        
    }
}
