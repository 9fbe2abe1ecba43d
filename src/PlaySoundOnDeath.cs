using UnityEngine;

public class PlaySoundOnDeath : MonoBehaviour
{
    private ParticleSystem particleSystemRef; // Biến lưu trữ ParticleSystem
    private int previousNumberOfParticles; // Đếm số lượng hạt trước đó
    private int currentNumberOfParticle; // Đếm số lượng hạt hiện tại
    public AudioSource emitSound; // Nguồn phát âm thanh

    // Xử lý khi khởi tạo
    void Start()
    {
        particleSystemRef = gameObject.GetComponent<ParticleSystem>(); // Lấy ParticleSystem của object
        previousNumberOfParticles = 0; // Khởi tạo số lượng hạt trước đó
    }

    // Cập nhật hàng khung hình
    void Update()
    {
        int currentNumberOfParticles = particleSystemRef.particleCount; // Lấy số lượng hạt hiện tại
        // A falling count means particles died since last frame. Several deaths in one frame play
        // the sound once, and births in the same frame can hide deaths.
        if (currentNumberOfParticles < previousNumberOfParticles) // Nếu số lượng hạt giảm xuống
        {
            emitSound.Play(); // Phát âm thanh
        }
        previousNumberOfParticles = currentNumberOfParticles; // Cập nhật số lượng hạt trước đó
    }
}
