using System;

public class RecipeData
{
}
