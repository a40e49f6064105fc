// Marks an explanation page: ExplainCanvasContentCounter counts the pages by this component.
using UnityEngine;

public class aasetuigfx : MonoBehaviour
{
}
