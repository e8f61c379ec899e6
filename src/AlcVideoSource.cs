/*
 * Declares an empty subclass of AlcFile that adds no members of its own.
 */
using App.Dm;
using UnityEngine;


public class AlcVideoSource : AlcFile
{
    
}
