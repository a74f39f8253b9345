using System;

public class MovementElements
{
}
