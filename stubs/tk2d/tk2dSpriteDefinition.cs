// Stand-in for tk2d's tk2dSpriteDefinition: only the sprite's name.
