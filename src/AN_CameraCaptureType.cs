/// <summary>
/// Camera capture size choice: a thumbnail, or the full-size photo.
/// </summary>
public enum AN_CameraCaptureType {
	Thumbnail,
	FullSizePhoto
}
